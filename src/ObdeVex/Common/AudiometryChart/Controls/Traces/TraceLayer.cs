/*
 * Draws data traces on a canvas. Each registered trace turns a collection of observable data
 * objects into point symbols, and Draw lays out those symbols and the lines between them. Draw
 * first groups every trace point by its X/Y value and asks the offset resolver how to spread
 * symbols that share a spot. It then scales each symbol's geometry to a size derived from the
 * canvas. Next, it walks the non-separated groups from left to right, pairing end and start
 * connectors into connections. Line shapes are pooled in a list and reused; AdjustLines fits the
 * pool to the connection count before the lines are styled and placed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Numerics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Vector = System.Windows.Vector;

namespace ObdeVex.Common.AudiometryChart.Controls.Traces
{
    public class TraceLayer
    {
        GridLayer gridLayer;

        /// <summary>
        /// This receives the data objects that share one chart position and returns an offset for
        /// each of them. Draw looks up every object in the result, so a missing key throws. Offsets
        /// are measured in half symbol sizes: with a 30 px symbol, an offset of (1, 0) moves the
        /// symbol 15 px to the left.
        /// </summary>
        Func<IEnumerable<INotifyPropertyChanged>, IDictionary<INotifyPropertyChanged, Point>> symbolOffsetsResolver;

        Canvas targetCanvas;

        /// <summary>
        /// Index-aligned with the connections built in Draw: line i draws connection i.
        /// </summary>
        readonly List<Line> lines = new List<Line>();

        List<Trace> traces = new List<Trace>();

        ITraceStyleCreator traceStyleCreator;

        /// <summary>
        /// A relative stroke thickness is multiplied by symbol size / 30. At a 30 px symbol the
        /// style's thickness is used unchanged; at 50 px it is 5/3 as thick.
        /// </summary>
        readonly double iconsSizeToStrokeThicknessRatio = 30;

        public TraceLayer(Canvas targetCanvas, GridLayer gridLayer, Func<IEnumerable<INotifyPropertyChanged>, IDictionary<INotifyPropertyChanged, Point>> symbolOffsetsResolver, ITraceStyleCreator traceStyleCreator)
        {
            this.gridLayer = gridLayer;
            this.targetCanvas = targetCanvas;
            this.symbolOffsetsResolver = symbolOffsetsResolver;
            this.traceStyleCreator = traceStyleCreator;
        }

        /// <summary>
        /// Each expression must be a plain property access such as () =&gt; item.Prop, and only its
        /// PropertyInfo is kept. Values are read later from every data object. A body that is not a
        /// member access makes the cast throw InvalidCastException, and a field access gives
        /// ArgumentException. This method does not call Draw itself; instead the Trace receives
        /// Draw as a callback.
        /// </summary>
        public void CreateTrace<U, X, V, Z>(IEnumerable<INotifyPropertyChanged> tracePoints, Expression<Func<U>> xProp, Expression<Func<X>> yProp, Expression<Func<V>> zProp, Expression<Func<Z>> priorityProp, string[] typePropNames, Func<INotifyPropertyChanged, bool> canSymbolConnect, IPointStyleCreator pointStyleCreator, Func<INotifyPropertyChanged, bool> isSymbolSeparated)
        {
            PropertyInfo xPropInfo = (((MemberExpression)xProp.Body).Member as PropertyInfo);
            if (xPropInfo == null)
                throw new ArgumentException("The lambda expression 'xProp' should point to a valid Property");

            PropertyInfo yPropInfo = (((MemberExpression)yProp.Body).Member as PropertyInfo);
            if (yPropInfo == null)
                throw new ArgumentException("The lambda expression 'yProp' should point to a valid Property");

            PropertyInfo zPropInfo = (((MemberExpression)zProp.Body).Member as PropertyInfo);
            if (zPropInfo == null)
                throw new ArgumentException("The lambda expression 'zProp' should point to a valid Property");

            PropertyInfo priorityPropInfo = (((MemberExpression)priorityProp.Body).Member as PropertyInfo);
            if (priorityPropInfo == null)
                throw new ArgumentException("The lambda expression 'priorityPropInfo' should point to a valid Property");

            this.traces.Add(new Trace(tracePoints, xPropInfo, yPropInfo, zPropInfo, priorityPropInfo, typePropNames, canSymbolConnect, this.targetCanvas, pointStyleCreator, this.traceStyleCreator, this.Draw, isSymbolSeparated));
        }

        public void DeleteTrace(IEnumerable<INotifyPropertyChanged> tracePoints)
        {
            // The trace is found with Equals against the collection passed to CreateTrace. For
            // collections that do not override Equals, that means the same instance. Only the
            // first match is removed, and its lines stay on the canvas until the next Draw.
            Trace trace = this.traces.FirstOrDefault(t => Equals(t.TracePoints, tracePoints));

            if (trace == null)
                return;

            trace.Delete();
            this.traces.Remove(trace);
        }

        /// <summary>
        /// Works in chart values, not pixels, and mixes the X and Y units in one Euclidean
        /// distance. It returns every element tied at the smallest distance within radius, or an
        /// empty list. For example, a query at (1000, 20) with radius 10 returns both (1000, 25)
        /// and (1005, 20), each 5 away, while (1000, 28), 8 away, is dropped.
        /// </summary>
        public IEnumerable<INotifyPropertyChanged> GetClosestElements(Func<INotifyPropertyChanged, bool> elementsFilter, double xVal, double yVal, double radius)
        {
            float minDistance = float.PositiveInfinity;

            List<INotifyPropertyChanged> elements = new List<INotifyPropertyChanged>();

            Vector2 standarizedPosition = new Vector2((float)xVal, (float)yVal);

            foreach (Trace trace in traces)
            {
                foreach (var element in trace.TracePoints.Where(elementsFilter))
                {
                    Vector2 elementIconCenterCoordinates = new Vector2((float)trace.GetPointsX(element), (float)trace.GetPointsY(element));

                    float distance = Vector2.Distance(standarizedPosition, elementIconCenterCoordinates);

                    if (distance <= radius)
                    {
                        if (distance < minDistance)
                        {
                            minDistance = distance;
                            elements.Clear();
                            elements.Add(element);
                        }
                        else if (distance == minDistance)
                        {
                            elements.Add(element);
                        }
                    }
                }
            }

            return elements;
        }

        /// <summary>
        /// Lines already on the canvas stay there until a later Draw shrinks the pool to zero.
        /// </summary>
        internal void DeleteAllTrace()
        {
            foreach (var item in this.traces)
            {
                item.Delete();
            }

            this.traces.Clear();
        }

        internal void Draw()
        {
            var pointsSets = new Dictionary<Point, PointsSet>();

            // The symbol size is a tenth of the shorter canvas side, clamped to 20–50. A 300×400
            // canvas gives 30, a 150-wide one gives 15 and is raised to 20, and an unlaid-out
            // canvas of size 0 also gets 20.
            double symbolCanvasRatio = Math.Min(this.targetCanvas.ActualWidth, this.targetCanvas.ActualHeight) / 10;

            if (symbolCanvasRatio < 20)
            {
                symbolCanvasRatio = 20;
            }
            else if (symbolCanvasRatio > 50)
            {
                symbolCanvasRatio = 50;
            }

            foreach (Trace trace in this.traces)
            {
                foreach (var tracePoint in trace.Points)
                {
                    // Grouping uses exact double equality, so values that differ only by rounding
                    // form separate groups.
                    Point point = new Point() { X = tracePoint.GetX(), Y = tracePoint.GetY() };

                    //store points with the same X and Y values in the same PointsSet
                    if (!pointsSets.ContainsKey(point))
                    {
                        var pointsSet = new PointsSet();

                        pointsSet.AddPoint(tracePoint);

                        pointsSets.Add(point, pointsSet);
                    }
                    else
                    {
                        var pointsSet = pointsSets[point];

                        pointsSet.AddPoint(tracePoint);
                    }
                }
            }

            //update the position for each point icon
            foreach (var pointsSet in pointsSets)
            {
                // The resolver is called once per group with all of that group's data objects,
                // including groups with a single point.
                IDictionary<INotifyPropertyChanged, Point> symbolOffsets = symbolOffsetsResolver(pointsSet.Value.Points.Select(e => e.DataProvider));

                var tracePointsOrderedByPriority = pointsSet.Value.Points.OrderBy(tp => tp.GetPriority());

                foreach (var tracePoint in tracePointsOrderedByPriority)
                {
                    // Every point in a group starts from the same mapped position; only the
                    // resolver's offset tells them apart.
                    Point position = new Point()
                    {
                        X = gridLayer.XPosForValue(pointsSet.Key.X),
                        Y = gridLayer.YPosForValue(pointsSet.Key.Y)
                    };

                    tracePoint.SetPosition(position - new Vector(symbolOffsets[tracePoint.DataProvider].X * symbolCanvasRatio / 2, symbolOffsets[tracePoint.DataProvider].Y * symbolCanvasRatio / 2));

                    // Lines keep the default index of 0, so all symbols sit above them. A Z of 0
                    // lifts a symbol above symbols with any other Z.
                    if (tracePoint.GetZ() == 0)
                    {
                        Panel.SetZIndex(tracePoint.Symbol, int.MaxValue - 1);
                    }
                    else
                    {
                        Panel.SetZIndex(tracePoint.Symbol, 10000);
                    }

                    System.Windows.Media.Geometry originalGeomentry;

                    // The geometry is a clone, so setting its Transform leaves the shared style
                    // untouched. The scale maps the bounds onto a square of symbol size, and the
                    // translation centres that square on the position. For example, bounds (0, 0,
                    // 10, 10) with size 30 at (100, 200) give a scale of 3 and a shift of (85,
                    // 185), so the symbol spans 85–115 × 185–215.
                    if (tracePoint.TryGetSymbolsOriginalGeometry(out originalGeomentry))
                    {
                        originalGeomentry.Transform = new TransformGroup()
                        {
                            Children = new TransformCollection(new Transform[]
                            {
                                    new ScaleTransform(symbolCanvasRatio/tracePoint.GetSymbolsOriginalBounds().Width, symbolCanvasRatio/tracePoint.GetSymbolsOriginalBounds().Height),
                                    new TranslateTransform(tracePoint.GetPosition().X-(symbolCanvasRatio/2)-tracePoint.GetSymbolsOriginalBounds().X*symbolCanvasRatio/tracePoint.GetSymbolsOriginalBounds().Width, tracePoint.GetPosition().Y-(symbolCanvasRatio/2) - tracePoint.GetSymbolsOriginalBounds().Y*symbolCanvasRatio/tracePoint.GetSymbolsOriginalBounds().Height)
                            })

                        };

                        // Flattening bakes the transform into a new PathGeometry for the Path to
                        // display.
                        var pathGeometry = originalGeomentry.GetFlattenedPathGeometry();

                        tracePoint.Symbol.Data = pathGeometry;
                    }
                }
            }

            // Separated groups are still positioned above but take no part in connections. Groups
            // are sorted by chart X ascending; groups with equal X come in dictionary order.
            var sortedPointSets = FilterSeparatedPoints(pointsSets).OrderBy(pair => pair.Key.X);

            var connectorsSet = new ConnectorsSet();

            ConnectionSet connections = new ConnectionSet();

            // For each group, end connectors are closed before the group opens its own start
            // connectors. Closing therefore only sees connectors opened by groups to its left or
            // at the same X before it.
            foreach (var pair in sortedPointSets)
            {
                connections.AddRange(connectorsSet.CloseConnectors(pair.Value.GetEndConnectors()));
                connectorsSet.OpenConnectors(pair.Value.GetStartConnectors());
            }

            AdjustLines(connections.Connections);

            int index = 0;

            foreach (var connection in connections.Connections)
            {
                // The direction points from the end centre to the start centre. Each end is pulled
                // inward by half the symbol size, capped at half the distance. For example, with
                // centres 100 px apart and size 30, each end moves in 15 px. With centres 20 px
                // apart the pull is capped at 10, so the line shrinks to the midpoint.
                Vector lineDirection = new Vector(connection.StartPointsSet.CenterTracePoint.GetPosition().X - connection.EndPointsSet.CenterTracePoint.GetPosition().X, connection.StartPointsSet.CenterTracePoint.GetPosition().Y - connection.EndPointsSet.CenterTracePoint.GetPosition().Y);

                var originalDirection = lineDirection;

                // A zero-length vector would give NaN on Normalize, so coincident centres keep a
                // zero direction.
                if (lineDirection.Length > 0)
                {
                    lineDirection.Normalize();

                    lineDirection *= symbolCanvasRatio / 2;

                    if (lineDirection.Length > originalDirection.Length / 2)
                    {
                        lineDirection.Normalize();

                        lineDirection *= originalDirection.Length / 2;
                    }
                }

                var ts = traceStyleCreator.CreateTraceStyle(connection.Start.DataProvider, connection.End.DataProvider);

                // After AdjustLines this is always true; ElementAtOrDefault returns null only past
                // the end of the pool.
                if (lines.ElementAtOrDefault(index) != null)
                {
                    Line line = this.lines[index];

                    line.Effect = ts.Effect;
                    line.Stroke = ts.StrokeBrush;

                    // For example, a relative thickness of 2 at symbol size 45 becomes 2 × 45 / 30
                    // = 3.
                    line.StrokeThickness = ts.StrokeThickness * (ts.IsStrokeThicknessAbsolute ? 1 : symbolCanvasRatio/this.iconsSizeToStrokeThicknessRatio);

                    if(ts.StrokeDashArray != null)
                    {
                        line.StrokeDashArray = new DoubleCollection(ts.StrokeDashArray);
                    }
                    else
                    {
                        line.StrokeDashArray = null;
                    }

                    // The shortening is applied only at ends whose point has geometry. An end
                    // without geometry keeps the line reaching its centre.
                    line.X1 = connection.StartPointsSet.CenterTracePoint.GetPosition().X - lineDirection.X * (connection.StartPointsSet.CenterTracePoint.HasGeometry ? 1 : 0);
                    line.Y1 = connection.StartPointsSet.CenterTracePoint.GetPosition().Y - lineDirection.Y * (connection.StartPointsSet.CenterTracePoint.HasGeometry ? 1 : 0);
                    line.X2 = connection.EndPointsSet.CenterTracePoint.GetPosition().X + lineDirection.X * (connection.EndPointsSet.CenterTracePoint.HasGeometry ? 1 : 0);
                    line.Y2 = connection.EndPointsSet.CenterTracePoint.GetPosition().Y + lineDirection.Y * (connection.EndPointsSet.CenterTracePoint.HasGeometry ? 1 : 0);
                }

                index++;
            }
        }

        /// <summary>
        /// Empty groups are dropped, and a group counts as separated when its first point is
        /// separated.
        /// </summary>
        private Dictionary<Point, PointsSet> FilterSeparatedPoints(Dictionary<Point, PointsSet> pointsSets)
        {
            var result = new Dictionary<Point, PointsSet>();

            foreach (var pointsSetPair in pointsSets)
            {
                if (pointsSetPair.Value.Points.Count() > 0 && !pointsSetPair.Value.Points.First().IsSeparated())
                {
                    result.Add(pointsSetPair.Key, pointsSetPair.Value);
                }
            }

            return result;
        }

        /// <summary>
        /// Shrinking removes lines from the front of the pool, and growing appends new ones. Reused
        /// lines are restyled afterwards in Draw.
        /// </summary>
        private void AdjustLines(IEnumerable<Connection> target)
        {
            int neededLines = target.Count() - lines.Count;

            if (neededLines < 0)
            {
                foreach (var line in lines.GetRange(0, Math.Abs(neededLines)))
                {
                    targetCanvas.Children.Remove(line);
                }

                lines.RemoveRange(0, Math.Abs(neededLines));
            }
            else if (neededLines > 0)
            {
                for (int i = 0; i < neededLines; i++)
                {
                    var newLine = new Line();

                    lines.Add(newLine);

                    targetCanvas.Children.Add(newLine);
                }
            }
        }

        /// <summary>
        /// This only forwards to each trace; it does not call Draw.
        /// </summary>
        public void RecreatePointsIcons()
        {
            foreach (var trace in traces)
            {
                trace.RecreatePointsIcons();
            }
        }
    }
}
