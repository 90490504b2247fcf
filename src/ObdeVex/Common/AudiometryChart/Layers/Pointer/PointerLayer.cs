using ObdeVex.Common.AudiometryChart.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ObdeVex.Common.AudiometryChart.Layers.Pointer
{
    /// <summary>
    /// Shows a pointer shape centred on the values its behaviour holds, and moves it whenever they
    /// change. Nothing is drawn while hidden or without a shape.
    /// </summary>
    public class PointerLayer
    {
        private readonly GridLayer gridLayer;
        private readonly IPointerBehaviour pointerBehaviour;
        private readonly Path sharedVisual;
        private bool visible = true;

        public PointerLayer(Canvas targetCanvas, GridLayer gridLayer, Path sharedVisual, IPointerBehaviour pointerBehaviour)
        {
            this.gridLayer = gridLayer;
            this.sharedVisual = sharedVisual;
            this.pointerBehaviour = pointerBehaviour;

            // The pointer lies above everything else and never takes the mouse from the canvas.
            sharedVisual.IsHitTestVisible = false;
            targetCanvas.Children.Add(sharedVisual);
            Panel.SetZIndex(sharedVisual, int.MaxValue);

            SubscribeToEvents();
        }

        public double EditedXValue
        {
            get => pointerBehaviour.EditedXValue;
            set => pointerBehaviour.EditedXValue = value;
        }

        public double EditedYValue
        {
            get => pointerBehaviour.EditedYValue;
            set => pointerBehaviour.EditedYValue = value;
        }

        /// <summary>
        /// Whether both ears are shown on the same chart. Kept for the host; the pointer is drawn the
        /// same either way.
        /// </summary>
        public bool IsDisplayOnTheSameGraph { get; set; }

        public bool Visible
        {
            get => visible;
            set
            {
                visible = value;
                sharedVisual.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public void Draw()
        {
            if (!Visible || sharedVisual.Data == null)
            {
                return;
            }

            Point position = gridLayer.PosForValue(EditedXValue, EditedYValue);
            Rect bounds = sharedVisual.Data.Bounds;
            Canvas.SetLeft(sharedVisual, position.X - bounds.X - bounds.Width / 2);
            Canvas.SetTop(sharedVisual, position.Y - bounds.Y - bounds.Height / 2);
        }

        public void SubscribeToEvents()
        {
            pointerBehaviour.XChanged += Draw;
            pointerBehaviour.YChanged += Draw;
        }

        public void UnsubscribeFromEvents()
        {
            pointerBehaviour.XChanged -= Draw;
            pointerBehaviour.YChanged -= Draw;
        }
    }
}
