/*
 * Bindable wrapper for one tone reading. The constructor copies frequency, speech reading type,
 * level, masking rule, ear and aided type from the model reading. After that, the setters only
 * update fields and raise change notification; nothing writes back to the ToneReading.
 */
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using Prism.Mvvm;
using System.Windows.Media;

namespace ObdeVex.Common.AudiometryChart.ViewModels
{
    /// <summary>
    ///     Bindable wrapper around a tone reading
    /// </summary>
    public class ToneReadingViewModel : BindableBase
	{
		private AidedType aidedType;
		private Brush brush;
		private BsaMaskingRuleType bsaMaskingRuleType;
		private double? decibels;
		private uint frequency;
		private int priority;
		private ToneSpeechReadingType speechReadingType;

		#region Constructor

		public ToneReadingViewModel(ToneReading toneReading, Ear ear, AidedType aidedType)
		{
			// With a null reading nothing is assigned, so Frequency is 0, Decibels is null, and
			// Ear and AidedType keep their enum defaults.
			if (toneReading != null)
			{
				Frequency = toneReading.Frequency;
				SpeechReadingType = toneReading.ToneSpeechReadingType;
				Decibels = toneReading.Db;
				Ear = ear;
				BsaMaskingRuleType = toneReading.BsaMaskingRuleType;
				AidedType = aidedType;
			}
		}

		#endregion

		#region Public Properties

		public AidedType AidedType
		{
			get => aidedType;
			// Only code in this assembly can change the aided type after construction.
			internal set => SetProperty(ref aidedType, value);
		}

		public Brush Brush
		{
			get => brush;
			set => SetProperty(ref brush, value);
		}

		public BsaMaskingRuleType BsaMaskingRuleType
		{
			get => bsaMaskingRuleType;
			set => SetProperty(ref bsaMaskingRuleType, value);
		}

		public double? Decibels
		{
			get => decibels;
			set => SetProperty(ref decibels, value);
		}

		/// <summary>
		/// Ear is fixed at construction and can only be set when a reading is given.
		/// </summary>
		public Ear Ear { get; }

		public uint Frequency
		{
			get => frequency;
			set => SetProperty(ref frequency, value);
		}

		public int Priority
		{
			get => priority;
			// Priority is never assigned here, so it stays 0 unless code in this assembly sets it.
			internal set => SetProperty(ref priority, value);
		}

		public ToneSpeechReadingType SpeechReadingType
		{
			get => speechReadingType;
			set => SetProperty(ref speechReadingType, value);
		}

		#endregion Public Properties
	}
}
