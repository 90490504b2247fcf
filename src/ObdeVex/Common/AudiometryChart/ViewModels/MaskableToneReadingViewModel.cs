/*
 * Extends a tone reading with masking and keeps Masked and MaskingLevel in step.
 */
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;

namespace ObdeVex.Common.AudiometryChart.ViewModels
{
	public class MaskableToneReadingViewModel : ToneReadingViewModel
	{
		public MaskableToneReadingViewModel(ToneReading toneReading, Ear ear, AidedType aidedType) : base(toneReading, ear, aidedType)
		{
			if (toneReading != null)
			{
				Masked = toneReading.Masked;
			}
		}

		#region Public Properties
		public bool Masked
		{
			get => masked;
			set
			{
				// SetProperty returns false for an unchanged value, which ends the recursion
				// between the two setters. Setting Masked true keeps an existing level or sets
				// PositiveInfinity, and false clears it.
				if (SetProperty(ref masked, value))
				{
					if (value)
					{
						if (!maskingLevel.HasValue)
							MaskingLevel = double.PositiveInfinity;
					}
					else
						MaskingLevel = null;
				}
			}
		}

		public double? MaskingLevel
		{
			get => maskingLevel;
			set
			{
				if (SetProperty(ref maskingLevel, value))
				{
					// Any non-null level, including PositiveInfinity, marks the reading masked.
					Masked = maskingLevel != null;
				}
			}
		}
		#endregion

		#region Private Members

		private bool masked;
		private double? maskingLevel;

		#endregion
	}
}
