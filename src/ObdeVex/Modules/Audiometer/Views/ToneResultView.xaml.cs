using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ObdeVex.Common.AudiometryChart.Controls;
using ObdeVex.Domain;

namespace ObdeVex.Modules.Audiometer.Views
{
    /// <summary>
    /// The audiogram of one ear (or both on one graph), bound to a ToneResultViewModel.
    /// </summary>
    public partial class ToneResultView : UserControl
    {
        public ToneResultView()
        {
            InitializeComponent();
        }

        public AudiogramControl AudiogramControl => audiogramControl;

        /// <summary>
        /// The ear whose audiogram this view shows.
        /// </summary>
        public Ear Ear
        {
            get => audiogramControl.Ear;
            set => audiogramControl.Ear = value;
        }

        /// <summary>
        /// Draws the audiogram as it is shown into the canvas, scaled to the canvas.
        /// </summary>
        public void Print(Canvas canvas)
        {
            canvas.Children.Add(new Rectangle
            {
                Width = canvas.Width,
                Height = canvas.Height,
                Fill = new VisualBrush(audiogramControl) { Stretch = Stretch.Uniform }
            });
        }
    }
}
