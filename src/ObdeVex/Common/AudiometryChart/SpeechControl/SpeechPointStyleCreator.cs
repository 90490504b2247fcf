#region Using Directives

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ObdeVex.Common.AudiometryChart.Controls.Traces;
using ObdeVex.Common.AudiometryChart.Model;
using Prism.Mvvm;
using DomainEar = ObdeVex.Domain.Ear;
using ObdeVex.Common.AudiometryChart.ViewModels;
#endregion

namespace ObdeVex.Common.AudiometryChart.SpeechControl
{
	/// <summary>
	/// Creates a PointStyle for the speech chart based on it's reading model
	/// </summary>
	public class SpeechPointStyleCreator : IPointStyleCreator
	{
		private readonly DomainEar ear;
		private readonly Canvas targetCanvas;
		private DomainIconResolver domainIconResolver;

		#region Constructor

		public SpeechPointStyleCreator(Canvas targetCanvas, DomainEar ear, DomainIconResolver domainIconResolver)
		{
			this.domainIconResolver = domainIconResolver;
			this.targetCanvas = targetCanvas;
			this.ear = ear;
		}

		#endregion

		/// <summary>
		/// Builds a point style for the point represented by the the bindable object 
		/// </summary>
		/// <param name="basedOn">This is typically a BindableObjectWrapper. The callee holds a link to this object in it's AttachedPropertyStore
		/// and can be used to interrogate the properties of the model.</param>
		/// <returns>A point style based on the bindable object</returns>
		public PointStyle CreatePointStyle(object basedOn)
		{
            // A style is always returned; input that is not a SpeechReadingViewModel gets an empty
            // default style.
            var returnVal = new PointStyle();
            var reading = basedOn as SpeechReadingViewModel;
			
			if (reading != null)
			{
				// The icon comes from this creator's ear, not the reading's, along with the
				// reading's type, masking and aided state.
				returnVal.ImageSource = domainIconResolver.Resolve(ear, reading.SpeechReadingType, reading.Masked, reading.AidedType,
					false);
				// Assumes the resolver returns an image; a null ImageSource would throw here.
				returnVal.OriginalBounds = returnVal.ImageSource.Bounds;
				returnVal.FillBrush = reading.Brush;
			}

			return returnVal;
		}
	}
}
