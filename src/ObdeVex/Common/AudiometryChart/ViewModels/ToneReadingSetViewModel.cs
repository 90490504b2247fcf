using System;
using System.Linq;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Model.Audiometry.ReadingTypesTranslations;
using ObdeVex.Common.AudiometryChart.Model;

namespace ObdeVex.Common.AudiometryChart.ViewModels
{
	/// <summary>
	/// Reading-set view model for plain tone readings. After the base constructor runs, each model
	/// ToneReading is wrapped as a ToneReadingViewModel that carries the set's brush and aided
	/// type. CreateReading builds new readings from ReadingTypeHolder.
	/// </summary>
	public class ToneReadingSetViewModel : BaseReadingSetViewModel
	{
		public ToneReadingSetViewModel(ReadingSet readingSet, ITestColorProvider testColorProvider) : base(readingSet, testColorProvider)
		{
			WireUpReadingSet(readingSet);
		}
        
        public ToneReadingSetViewModel(ReadingSet readingSet, ReadingTypeHolder readingTypeHolder,
			ITestColorProvider testColorProvider, Action<BaseReadingSetViewModel> readingChangedCallback) : base(readingSet, readingTypeHolder, testColorProvider, readingChangedCallback)
			=> WireUpReadingSet(readingSet);

		/// <summary>
		/// The model reading type is resolved from the holder's conduction type and no-response
		/// flag, and db may be null. For Air conduction, any requested aided type becomes Unaided,
		/// so an aided request for 1000 Hz still yields an Unaided reading.
		/// </summary>
		public override ToneReadingViewModel CreateReading(uint freq, double? db, AidedType aidedType = AidedType.Unaided)
		{
			// workaround to get rid of the Aided flag for air type
			if (ReadingTypeHolder.ConductionType == ConductionType.Air)
				aidedType = AidedType.Unaided;

			return new ToneReadingViewModel(
				new ToneReadingBuilder(ToneReadingTypeResolver.Resolve(new ReadingType(ReadingTypeHolder.ConductionType, ReadingTypeHolder.NoResponse)), freq).WithDecibels(db).Build(), Ear, aidedType)
			{
				Brush = Brush
			};
		}

		/// <summary>
		/// This overload serves the base's two-argument contract and passes Unaided.
		/// </summary>
		public override ToneReadingViewModel CreateReading(uint freq, double? db) => CreateReading(freq, db, AidedType.Unaided);

		private void WireUpReadingSet(ReadingSet readingSet)
		{
			var toneReadings = readingSet.Readings.OfType<ToneReading>();

			foreach (var tr in toneReadings)
			{
				// Each wrapped reading takes the set's Brush at the time of wrapping.
				var trViewModel = new ToneReadingViewModel(tr, Ear, readingSet.AidedType) {Brush = Brush};
				ToneReadings.Add(trViewModel);
			}
		}
	}
}
