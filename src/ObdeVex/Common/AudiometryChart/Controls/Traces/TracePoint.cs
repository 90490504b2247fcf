/*
 * Wraps one data object of a trace together with the Path that draws it. X, Y, Z and priority are
 * read through reflected properties on every call and converted with Convert, so data changes show
 * up at the next Draw. The canvas position is only stored here: TraceLayer.Draw computes it,
 * writes it with SetPosition and reads it back to place geometry and line ends. Style geometry is
 * handed out as a clone so that callers can transform it freely.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace ObdeVex.Common.AudiometryChart.Controls.Traces
{
    class TracePoint
    {
        private PointStyle style;
        private readonly PropertyInfo priorityPropInfo;
        private readonly PropertyInfo xPropInfo;
        private readonly PropertyInfo yPropInfo;
        private readonly PropertyInfo zPropInfo;
        /// <summary>
        /// Both callbacks come from the trace and are evaluated against this point's data object on
        /// each call.
        /// </summary>
        Func<INotifyPropertyChanged, bool> CanConnectCallback;
        Func<INotifyPropertyChanged, bool> isSeparatedCallback;
        /// <summary>
        /// Stays (0, 0) until the first SetPosition.
        /// </summary>
        Point canvasPosition;

        public TracePoint(INotifyPropertyChanged dataProvider, Path symbol, PointStyle pointsStyle, PropertyInfo xPropInfo, PropertyInfo yPropInfo, PropertyInfo zPropInfo, PropertyInfo priorityPropInfo, Func<INotifyPropertyChanged, bool> canConnect, Func<INotifyPropertyChanged, bool> isSeparated, int traceId)
        {
            this.DataProvider = dataProvider;
            this.Symbol = symbol;
            this.style = pointsStyle;
            this.xPropInfo = xPropInfo;
            this.yPropInfo = yPropInfo;
            this.zPropInfo = zPropInfo;
            this.priorityPropInfo = priorityPropInfo;
            this.CanConnectCallback = canConnect;
            this.isSeparatedCallback = isSeparated;
            this.TraceId = traceId;
            canvasPosition = new Point();
        }

        public bool CanConnect()
        {
            return this.CanConnectCallback(this.DataProvider);
        }

        public bool IsSeparated()
        {
            return this.isSeparatedCallback(this.DataProvider);
        }

        public INotifyPropertyChanged DataProvider { get; private set; }

        public Path Symbol { get; private set; }

        public Point GetPosition()
        {
            return this.canvasPosition;
        }

        /// <summary>
        /// Convert.ToInt32 rounds a double to the nearest integer, with ties to even, and turns
        /// null into 0.
        /// </summary>
        public int GetPriority()
        {
            return Convert.ToInt32(priorityPropInfo.GetValue(DataProvider));
        }

        public double GetX()
        {
            return Convert.ToDouble(xPropInfo.GetValue(DataProvider));
        }

        public double GetY()
        {
            return Convert.ToDouble(yPropInfo.GetValue(DataProvider));
        }

        /// <summary>
        /// TraceLayer only compares Z with 0 to choose the symbol's stacking index.
        /// </summary>
        public Int32 GetZ()
        {
            return Convert.ToInt32(zPropInfo.GetValue(DataProvider));
        }

        public void SetPosition(Point canvasPosition)
        {
            this.canvasPosition = canvasPosition;
        }

        public bool TryGetSymbolsOriginalGeometry(out Geometry originalGeomentry)
        {
            bool hasGeometry;

            originalGeomentry = null;

            // The assignment inside the condition sets hasGeometry exactly when the style has
            // geometry.
            if (hasGeometry = style.ImageSource != null)
            {
                originalGeomentry = style.ImageSource.Clone();
            }

            return hasGeometry;
        }

        public bool HasGeometry
        {
            get
            {
                return style.ImageSource != null;
            }
        }

        public int TraceId { get; }

        public Rect GetSymbolsOriginalBounds()
        {
            // An empty Rect is returned only when there is no geometry. TraceLayer divides by
            // these bounds only after TryGetSymbolsOriginalGeometry has succeeded.
            return style.ImageSource != null ? style.ImageSource.Bounds : new Rect();
        }
    }
}
