using ObdeVex.Common.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ObdeVex.Common.AudiometryChart.Controls
{
    
    /// <summary>
    /// this class creates a grid layer inside a given canvas. You will give it the X and Y entries defining the grid lines.
    /// </summary>
    public class GridLayer
    {

        public List<GridLineData> XLines;

        public List<GridLineData> YLines;

        /// <summary>
        /// the axisBrush will have a setter that applies the axis color to all the grid lines!
        /// </summary>
        private Brush axisBrush;

        /// <summary>
        /// bold axis brush will have a setter that applies its color to the bolded grid lines
        /// </summary>
        private Brush boldAxisBrush;

        private double? boldedX;

        private double? boldedY;

        private Rect gridRect;

        private double heightForOneLevel;

        /// <summary>
        /// this is the canvas on which the grids will be drawn
        /// </summary>
        private Canvas targetCanvas;

        private double widthForOneLevel;

        private bool xLabelsOnTop;

        private MathNet.Numerics.Interpolation.LinearSpline xLinesInterpolation;

        private MathNet.Numerics.Interpolation.LinearSpline yLinesInterpolation;

        /// <summary>
        /// the x and the y value to bold axis are expected to be present among the x and y entries, otherwise errors will arise
        /// if the boldedX or boldedY is null, no line will be bolded
        /// </summary>
        /// <param name="targetCanvas"></param>
        /// <param name="xLines"></param>
        /// <param name="yLines"></param>
        public GridLayer(Canvas targetCanvas, List<GridLineData> xLines, List<GridLineData> yLines, double? boldedX = null, double? boldedY = null, bool xLabelsOnTop = true)
        {
            this.targetCanvas = targetCanvas;
            this.xLabelsOnTop = xLabelsOnTop;

            //a linear interpolation of the line between the values of the X axis
            XLines = xLines;
            // The spline maps a line value to its list index, so positions between lines are
            // fractional indices; with values 250, 500, 1000 a value of 750 gives index 1.5.
            // IndexOf on a struct compares by value, so two equal lines would share the first
            // one's index.
            xLinesInterpolation = MathNet.Numerics.Interpolation.LinearSpline.Interpolate(XLines.Select(s => s.Value), XLines.Select(s => (double)XLines.IndexOf(s)));
            
            //a linear interpolation of the line between the values of the Y axis
            YLines = yLines;
            yLinesInterpolation = MathNet.Numerics.Interpolation.LinearSpline.Interpolate(YLines.Select(s => s.Value), YLines.Select(s => (double)YLines.IndexOf(s)));
            
            //the lines that will be drawn brighter
            this.boldedX = boldedX;
            this.boldedY = boldedY;
            
            //adds the lines to the canvas
            foreach (GridLineData line in XLines)
            {
                targetCanvas.Children.Add(line.Line);
                targetCanvas.Children.Add(line.TextBlock);
            }

            foreach (GridLineData line in YLines)
            {
                targetCanvas.Children.Add(line.Line);
                targetCanvas.Children.Add(line.TextBlock);
            }

            //re-adds the lines with the bolded value so that they are drawn on top of the other lines
            if (boldedY != null)
            {
                // First throws if no line has this value, so a bolded value must be one of the
                // line values. Removing and re-adding moves the line to the end of the children,
                // drawing it over the others; its label stays where it was.
                targetCanvas.Children.Remove(YLines.First<GridLineData>(f => f.Value == boldedY).Line);
                targetCanvas.Children.Add(YLines.First<GridLineData>(f => f.Value == boldedY).Line);
            }
            if (boldedX != null)
            {
                targetCanvas.Children.Remove(XLines.First<GridLineData>(f => f.Value == boldedX).Line);
                targetCanvas.Children.Add(XLines.First<GridLineData>(f => f.Value == boldedX).Line);
            }
        }
        public Brush AxisBrush
        {
            get { return axisBrush; }
            set
            {
                axisBrush = value;

                // Equality with a null boldedX is always false, so with no bolded line every line
                // gets this brush.
                foreach (var line in XLines.Where(k => k.Value != boldedX))
                {
                    line.Line.Stroke = value;
                }

                foreach (var line in YLines.Where(k => k.Value != boldedY))
                {
                    line.Line.Stroke = value;
                }
            }
        }

        /// <summary>
        /// returns a Point with coordinates that correspond to the values supplied.
        /// </summary>
        /// <param name="XValue"></param>
        /// <param name="YValue"></param>
        /// <returns></returns>
        public Point PosForValue(double XValue, double YValue)
        {
            Point p = new Point();
            p.X = XPosForValue(XValue);
            p.Y = YPosForValue(YValue);
            return p;
        }

        public Brush BoldAxisBrush
        {
            get { return boldAxisBrush; }
            set
            {
                boldAxisBrush = value;

                //the colors of the bolded lines on the X or Y axis are not changed by the AxisBrush
                if (XLines.Any(e => e.Value == boldedX)) XLines.First<GridLineData>(e => e.Value == boldedX).Line.Stroke = value;
                if (YLines.Any(e => e.Value == boldedY)) YLines.First<GridLineData>(e => e.Value == boldedY).Line.Stroke = value;
            }
        }

        /// <summary>
        /// measures the space needed for the grid, places the grids, and creates the transformers that defines the grid
        /// </summary>
        public void DrawGrid()
        {
            // Before layout the canvas has no size, so the grid is left undrawn and the previous
            // geometry and spacing are kept.
            if (targetCanvas.ActualHeight == 0 || targetCanvas.ActualWidth == 0) return;

            double margin = 35;  //this margin represents the width alloted for the axis headers

            gridRect = MeasureGridRectangle(margin);

            //distances between the individual grids
            widthForOneLevel = gridRect.Width / (XLines.Count() - 1);
            heightForOneLevel = gridRect.Height / (YLines.Count() - 1);

            foreach (GridLineData line in XLines)
            {
                double xPos = XPosForValue(line.Value);
                
                //some of the lines may be invisible
                if (line.Visible)
                {
                    if (line.Value == boldedX)
                    {
                        line.Line.Stroke = boldAxisBrush;
                    }
                    else
                    {
                        line.Line.Stroke = axisBrush;
                    }
                }
                else
                {
                    // Hidden lines stay on the canvas and keep their place in the spacing; only
                    // their stroke and label turn transparent, and a later Visible state does not
                    // bring the label colour back.
                    line.Line.Stroke = Brushes.Transparent;
                    line.TextBlock.Foreground = Brushes.Transparent;
                }


                line.Line.StrokeThickness = 1;
                
                //the head of the lines may be off the screen or at least intersect the y headers
                line.Line.X1 = xPos;
                // Lines run half a margin past the grid on both ends; with margin 35 they stick
                // out 17.5 on each side.
                line.Line.Y1 = gridRect.Top - margin / 2;
                line.Line.X2 = xPos;
                line.Line.Y2 = gridRect.Bottom + margin / 2;



                line.TextBlock.TextAlignment = TextAlignment.Center;
                line.TextBlock.Text = line.Text == null ? Utils.FrequencyStringShort(line.Value) : line.Text;  

                //horizontally, the frequency label is centered on the end of the the grid line, while the vertical placement is either at the top of the grid, slightly off, or at the bottom
                if (line.TextBlock.ActualWidth == 0) MeasureYAxisTextBox(line);
                Canvas.SetLeft(line.TextBlock, line.Line.X2 - line.TextBlock.ActualWidth / 2);
                // Labels on top sit just above the line's upper end; otherwise they hang from its
                // lower end.
                Canvas.SetTop(line.TextBlock, xLabelsOnTop ? line.Line.Y1 - line.TextBlock.ActualHeight : line.Line.Y2);

            }

            foreach (GridLineData line in YLines)
            {
                double yPos = YPosForValue(line.Value);
                
                //set the colors
                if (line.Visible)
                {
                    if (line.Value == boldedY)
                    {
                        line.Line.Stroke = boldAxisBrush;
                    }
                    else
                    {
                        line.Line.Stroke = axisBrush;
                    }
                }
                else
                {
                    line.Line.Stroke = Brushes.Transparent;
                    line.TextBlock.Foreground = Brushes.Transparent;
                }
                line.Line.StrokeThickness = 1;

                line.Line.X1 = gridRect.Left - margin / 2;
                line.Line.Y1 = yPos;
                line.Line.X2 = gridRect.Right + margin / 2;
                line.Line.Y2 = yPos;


                line.TextBlock.Text = line.Text == null ? Utils.FrequencyStringShort(line.Value) : line.Text;
                // These use the ActualWidth and ActualHeight measured in MeasureGridRectangle,
                // which runs earlier in this same call.
                Canvas.SetTop(line.TextBlock, line.Line.Y1 - line.TextBlock.ActualHeight / 2);
                Canvas.SetLeft(line.TextBlock, line.Line.X1 - line.TextBlock.ActualWidth);
                line.TextBlock.TextAlignment = TextAlignment.Right;
                
            }


        }

        public double XPosForValue(double value)
        {
            // Exact matches use the index directly and skip the spline; the spline is only asked
            // for values between or beyond the lines, where it extrapolates from the end segments.
            int indexOfValue = XLines.FindIndex(e => e.Value == value);
            // Until DrawGrid has run with a non-empty canvas, widthForOneLevel and gridRect are
            // zero, so every position comes out as 0.
            double calculatedPos = widthForOneLevel * indexOfValue;
            if (indexOfValue == -1){
                calculatedPos = widthForOneLevel * xLinesInterpolation.Interpolate(value);
            }

            return calculatedPos + gridRect.X;
        }

        /// <summary>
        /// x-value of the "closest" grid line, calculated based on the on "closest" x-axis difference between mouse and lines.
        /// </summary>
        /// <param name="mousePositionRelativeToTargetCanvas"></param>
        /// <returns></returns>
        public double XValueForMouseHit(Point mousePositionRelativeToTargetCanvas)
        {
            double lineHitDistance = double.PositiveInfinity;
            double returnedValue = 0.0;
            // Only focusable lines can be hit. If none are focusable, 0.0 is returned, which
            // cannot be told apart from a line with value 0.
            foreach (GridLineData line in from el in XLines where el.Focusable select el)
            {
                // Distance is taken to X1 of the line as placed by the last DrawGrid. With a
                // strict less-than, the first of two equally distant lines wins.
                if (Math.Abs(line.Line.X1 - mousePositionRelativeToTargetCanvas.X) < lineHitDistance)
                {
                    lineHitDistance = Math.Abs(line.Line.X1 - mousePositionRelativeToTargetCanvas.X);
                    returnedValue = line.Value;
                }
            }
            return returnedValue;
        }

        public double XValueForMouseHit(MouseEventArgs e)
        {
            Point tuplebuffer = e.GetPosition(targetCanvas);
            return XValueForMouseHit(tuplebuffer);
        }

        public double YPosForValue(double value)
        {
            int indexOfValue = YLines.FindIndex(entry => entry.Value == value);
            double calculatedPos = heightForOneLevel * indexOfValue;
            if (indexOfValue == -1){
                calculatedPos = heightForOneLevel * yLinesInterpolation.Interpolate(value);
            }

            return calculatedPos + gridRect.Y;
        }

        /// <summary>
        /// y-value of the "closest" grid line, calculated based on the on "closest" y-axis difference between mouse and lines.
        /// </summary>
        /// <param name="mousePositionRelativeToTargetCanvas"></param>
        /// <returns></returns>
        public double YValueForMouseHit(Point mousePositionRelativeToTargetCanvas)
        {
            double lineHitDistance = double.PositiveInfinity;
            double returnedValue = 0.0;
            foreach (GridLineData line in from el in YLines where el.Focusable select el)
            {
                // Y1 is the line's drawn height, so the result is only valid after DrawGrid has
                // placed the lines.
                if (Math.Abs(line.Line.Y1 - mousePositionRelativeToTargetCanvas.Y) < lineHitDistance)
                {
                    lineHitDistance = Math.Abs(line.Line.Y1 - mousePositionRelativeToTargetCanvas.Y);
                    returnedValue = line.Value;
                }
            }

            return returnedValue;
        }

        public double YValueForMouseHit(MouseEventArgs e)
        {
            Point tuplebuffer = e.GetPosition(targetCanvas);
            return YValueForMouseHit(tuplebuffer);
        }
        internal void Clear()
        {
            // Only removes the elements from the canvas; the lists and spline stay, so the layer
            // can still convert values.
            foreach (GridLineData line in YLines)
            {
                targetCanvas.Children.Remove(line.Line);
                targetCanvas.Children.Remove(line.TextBlock);
            }
            foreach (GridLineData line in XLines)
            {
                targetCanvas.Children.Remove(line.Line);
                targetCanvas.Children.Remove(line.TextBlock);
            }
            
        }

        /// <summary>
        /// this procedure measures how how much space is needed to display the labels on the x and y grid value axis, then calculates a rectangle, that defines the property field. It does not adjust for empty space on the right and bottom, as labels are expected to be right aligned/bottom aligned to their respective grids
        /// </summary>
        /// <param name="margin"></param>
        /// <returns></returns>
        private Rect MeasureGridRectangle(double margin)
        {
            //find the height of the texts over the top
            double xTextHeight = 0;
            double yTextWidth = 0;
            foreach (GridLineData line in XLines)
            {
                MeasureXAxisTextBox(line);
                if (line.TextBlock.ActualHeight > xTextHeight)
                {
                    xTextHeight = line.TextBlock.ActualHeight;
                }
            }
            foreach (GridLineData line in YLines)
            {
                MeasureYAxisTextBox(line);
                if (line.TextBlock.ActualWidth > yTextWidth)
                {
                    yTextWidth = line.TextBlock.ActualWidth;
                }
            }
            return new Rect(
                yTextWidth + margin,
                margin + (xLabelsOnTop ? xTextHeight : 0),
                Math.Max(targetCanvas.ActualWidth - yTextWidth - 2 * margin, 0),
                Math.Max(targetCanvas.ActualHeight - xTextHeight - 2 * margin, 0)
                );
        }

        private void MeasureXAxisTextBox(GridLineData line)
        {
            line.TextBlock.Text = line.Text == null ? Utils.FrequencyStringShort(line.Value) : line.Text;
            // Measuring against the canvas's desired size and arranging at that size gives the
            // text block an ActualWidth and ActualHeight before the canvas has laid it out.
            line.TextBlock.Measure(targetCanvas.DesiredSize);
            line.TextBlock.Arrange(new Rect(line.TextBlock.DesiredSize));
        }

        private void MeasureYAxisTextBox(GridLineData line)
        {
            line.TextBlock.Text = line.Text == null ? Utils.FrequencyStringShort(line.Value) : line.Text;
            line.TextBlock.Measure(targetCanvas.DesiredSize);
            line.TextBlock.Arrange(new Rect(line.TextBlock.DesiredSize));
        }

    }


    /// <summary>
    /// this is a value line on a grid. A grid can have one of these vertically, and another one of these horizontally.
    /// if text is set, it will override the autogenerated labels
    /// </summary>
    public struct GridLineData {

        /// <summary>
        /// Line and TextBlock are reference types, so copies of this struct share the same shapes;
        /// the Stroke and position settings made on a loop variable therefore reach the drawn
        /// elements.
        /// </summary>
        public GridLineData(double value, bool visible, bool focusable, string text = null) {
            this.value = value;
            this.visible = visible;
            this.text = text;
            this.focusable = focusable;
            this.Line = new Line();
            this.TextBlock = new TextBlock();
        }

        public bool Focusable { get { return focusable; } }

        /// <summary>
        /// Only here because there seemed to be an issue assigning it directly out of the creating function
        /// </summary>
        public Line Line;

        /// <summary>
        /// text to be written ove the line
        /// </summary>
        public string Text { get { return text; } }

        /// <summary>
        /// graphic display of the grid
        /// </summary>
        public TextBlock TextBlock;

        /// <summary>
        /// value of the grid. On the Y axis, it will be representet to the left, on the X axis, it will be "bottommost"
        /// </summary>
        public double Value { get { return value; } }

        /// <summary>
        /// whether this grid line is visible
        /// </summary>
        public bool Visible { get { return visible; } }

        private bool focusable;

        private string text;

        private double value;

        private bool visible;

    }
}
