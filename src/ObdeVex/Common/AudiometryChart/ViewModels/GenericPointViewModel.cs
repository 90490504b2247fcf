using Prism.Mvvm;

namespace ObdeVex.Common.AudiometryChart.ViewModels
{
    /// <summary>
    /// Class GenericPointViewModel.
    /// </summary>
    public class GenericPointViewModel : BindableBase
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
                // Text may be null; it is stored and notified as given.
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
                // X and Y are plain chart coordinates with no range check, so any double,
                // including NaN, is accepted.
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
        /// The text of the point
        /// </summary>
        private string text;

        /// <summary>
        /// The cordinate in X axe of the point
        /// </summary>
        private double x;

        /// <summary>
        /// The cordinate in Y axe of the point
        /// </summary>
        private double y;
    }
}
