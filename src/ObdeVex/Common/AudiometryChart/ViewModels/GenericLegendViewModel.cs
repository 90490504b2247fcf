using Prism.Mvvm;

namespace ObdeVex.Common.AudiometryChart.ViewModels
{
    /// <summary>
    /// One text label positioned at an X and Y coordinate; each property raises a change
    /// notification only when its value actually changes.
    /// </summary>
    internal class GenericLegendViewModel : BindableBase
    {
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        public string Text
        {
            get { return this.text; }
            set
            {
                this.SetProperty(ref this.text, value);
            }
        }

        /// <summary>
        /// Gets or sets the x.
        /// </summary>
        /// <value>
        /// The x.
        /// </value>
        public double X
        {
            get { return this.x; }
            set
            {
                // The coordinates are used as given, with no clamping or scaling of any kind.
                this.SetProperty(ref this.x, value);
            }
        }

        /// <summary>
        /// Gets or sets the y.
        /// </summary>
        /// <value>
        /// The y.
        /// </value>
        public double Y
        {
            get { return this.y; }
            set
            {
                this.SetProperty(ref this.y, value);
            }
        }

        /// <summary>
        /// The text of the point.
        /// </summary>
        private string text;

        /// <summary>
        /// The cordinate in X axe of the point.
        /// </summary>
        private double x;

        /// <summary>
        ///  The cordinate in Y axe of the point.
        /// </summary>
        private double y;
    }
}
