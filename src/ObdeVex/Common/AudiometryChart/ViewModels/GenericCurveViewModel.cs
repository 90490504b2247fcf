using System.Collections.Generic;
using Prism.Mvvm;

namespace ObdeVex.Common.AudiometryChart.ViewModels
{
    /// <summary>  
    /// Class of GenericCurve.
    /// </summary>
    public class GenericCurveViewModel : BindableBase
    {
        /// <summary>  
        /// Initializes a new instance of the <see cref="GenericCurveViewModel" /> class.
        /// </summary>
        public GenericCurveViewModel(IEnumerable<GenericPointViewModel> source)
        {
            // The source is copied into a new list, so later changes to the caller's sequence do
            // not reach the curve.
            this.points = new List<GenericPointViewModel>(source);
        }

        /// <summary>
        /// Gets the points.
        /// </summary>
        /// <value>
        /// The points.
        /// </value>
        public IEnumerable<GenericPointViewModel> Points
        {
            get { return this.points; }
            // Replacing Points raises a change notification, but this does not happen when the
            // contents of the current list change.
            internal set
            {
                this.SetProperty(ref this.points, value);
            }
        }

        /// <summary>
        /// Current points.
        /// </summary>
        private IEnumerable<GenericPointViewModel> points;
    }
}
