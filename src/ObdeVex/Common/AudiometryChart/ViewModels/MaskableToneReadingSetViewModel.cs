/*
 * Wraps a reading set's tone readings as MaskableToneReadingViewModel items and exposes a masking
 * level for each audiometric frequency as a MaskN property. Getters read the masking level of the
 * reading at that frequency. Setters check the range, then update or create that reading, drop
 * readings left with neither masking nor decibels, and invoke readingChangedCallback. When a
 * reading's property changes, ToneReadingPropChanged raises the matching MaskN notification before
 * the base handling runs.
 */
#region Using Directives

using System;
using System.Linq;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Model.Audiometry.ReadingTypesTranslations;
using ObdeVex.Common.AudiometryChart.Model;
using WPFUtils = ObdeVex.Common.Tools.Utils;

#endregion

namespace ObdeVex.Common.AudiometryChart.ViewModels
{
	public class MaskableToneReadingSetViewModel : BaseReadingSetViewModel
	{
		/// <summary>
		/// The base constructor runs first, then WireUpReadings fills ToneReadings from the model.
		/// </summary>
		public MaskableToneReadingSetViewModel(ReadingSet readingSet, ITestColorProvider testColorProvider) : base(readingSet, testColorProvider) { WireUpReadings(readingSet); }

		public MaskableToneReadingSetViewModel(ReadingSet readingSet, ReadingTypeHolder readingTypeHolder,
			ITestColorProvider testColorProvider, Action<BaseReadingSetViewModel> readingChangedCallback) : base(readingSet, readingTypeHolder, testColorProvider, readingChangedCallback)
			=> WireUpReadings(readingSet);

		#region Public Properties
		public ConductionType ConductionType => ReadingSet.ConductionType;

		public double? Mask1000
		{
			get => GetMask(1000);
			set => SetMask(1000, value);
		}

		public double? Mask125
		{
			get => GetMask(125);
			set => SetMask(125, value);
		}


		public double? Mask1500
		{
			get => GetMask(1500);
			set => SetMask(1500, value);
		}

		public double? Mask2000
		{
			get => GetMask(2000);
			set => SetMask(2000, value);
		}

		public double? Mask250
		{
			get => GetMask(250);
			set => SetMask(250, value);
		}

		public double? Mask3000
		{
			get => GetMask(3000);
			set => SetMask(3000, value);
		}

		public double? Mask4000
		{
			get => GetMask(4000);
			set => SetMask(4000, value);
		}

		public double? Mask500
		{
			get => GetMask(500);
			set => SetMask(500, value);
		}

		public double? Mask6000
		{
			get => GetMask(6000);
			set => SetMask(6000, value);
		}

		public double? Mask750
		{
			get => GetMask(750);
			set => SetMask(750, value);
		}

		public double? Mask8000
		{
			get => GetMask(8000);
			set => SetMask(8000, value);
		}
		#endregion

		/// <summary>
		/// The model reading's type is resolved from the holder's conduction type and no-response
		/// flag. Masked is copied from the holder, so with Masked true and no level the new reading
		/// gets a MaskingLevel of PositiveInfinity. For Air conduction any requested aided type
		/// becomes Unaided.
		/// </summary>
		public override ToneReadingViewModel CreateReading(uint frequency, double? level, AidedType aidedType = AidedType.Unaided)
		{
			// workaround to get rid of the Aided flag for air type
			if (ReadingTypeHolder.ConductionType == ConductionType.Air)
				aidedType = AidedType.Unaided;

			return new MaskableToneReadingViewModel(
				new ToneReadingBuilder(ToneReadingTypeResolver.Resolve(new ReadingType(ReadingTypeHolder.ConductionType, ReadingTypeHolder.NoResponse)),
					frequency).WithDecibels(level).Build(), Ear, aidedType)
			{
				Brush = Brush,
				Masked = ReadingTypeHolder.Masked
			};
		}


		/// <summary>
		/// Two-argument calls such as the one in SetMask bind here and always use Unaided.
		/// </summary>
		public override ToneReadingViewModel CreateReading(uint freq, double? db) => CreateReading(freq, db, AidedType.Unaided);

		protected override void ToneReadingPropChanged(uint changedReadingFrequecny)
		{
			// For example, a change at frequency 500 raises "Mask500", so bindings on Mask500
			// refresh.
			var raisePropName = $"Mask{changedReadingFrequecny}";
			RaisePropertyChanged(raisePropName);

			base.ToneReadingPropChanged(changedReadingFrequecny);
		}

		private double? GetMask(uint freq)
		{
			if (ToneReadings.Any(t => t.Frequency == freq))
			{
				return ToneReadings.OfType<MaskableToneReadingViewModel>()
					.First(t => t.Frequency == freq).MaskingLevel;
			}

			// No reading at this frequency reads as no masking.
			return null;
		}

		private void RemoveEmptyReading(MaskableToneReadingViewModel reading)
		{
			// A reading is removed only when both its masking level and its decibels are null.
			if (reading.MaskingLevel == null)
			{
				if(reading.Decibels == null)
					ToneReadings.Remove(reading);
			}
		}

		private void SetMask(uint freq, double? value)
		{
			if (value.HasValue)
			{
				// Null is always accepted. A value passes when Between accepts it for -10 to 120,
				// or when it is PositiveInfinity, the level Masked uses when no level is set. For
				// example, 130 throws.
				if (!WPFUtils.Between(value.Value, -10, 120) && !double.IsPositiveInfinity(value.Value))
				{
					throw new ArgumentOutOfRangeException(nameof(value));
				}
			}

			if (ToneReadings.Any(t => t.Frequency == freq))
			{
				var reading = ToneReadings.OfType<MaskableToneReadingViewModel>()
					.First(t => t.Frequency == freq);

				// Setting the same value does nothing. Setting null also clears Masked through the
				// MaskingLevel setter, and it removes the reading if it has no decibels.
				if (reading.MaskingLevel != value)
				{
					reading.MaskingLevel = value;
					RemoveEmptyReading(reading);
					readingChangedCallback?.Invoke(this);
				}
			}
			else if (value != null)
			{
				// The new reading has no decibel level. If the holder is masked it briefly holds
				// PositiveInfinity, which the next line overwrites.
				var reading = (MaskableToneReadingViewModel) CreateReading(freq, null);
				reading.MaskingLevel = value;
				// The callback runs before the reading is added to ToneReadings. A null value with
				// no existing reading changes nothing.
				readingChangedCallback?.Invoke(this);
				ToneReadings.Add(reading);
			}
		}

		/// <summary>
		/// Wire up this chart with the readingSet
		/// </summary>
		/// <param name="readingSet">The model ReadingSet</param>
		private void WireUpReadings(ReadingSet readingSet)
		{
			var toneReadings = readingSet.Readings.OfType<ToneReading>();

			foreach (var tr in toneReadings)
			{
				// Masked comes from each model reading through the view model constructor.
				var trViewModel = new MaskableToneReadingViewModel(tr, Ear, readingSet.AidedType);
				ToneReadings.Add(trViewModel);
			}
		}
	}
}
