using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Model.Audiometry;
using Prism.Mvvm;

namespace ObdeVex.Common.AudiometryChart.ViewModels.Speech
{
	/// <summary>
	/// Bindable holder for the speech recognition threshold norm legend's level, percentage,
	/// syllabication and norm type. Each setter raises change notification only when the value
	/// differs.
	/// </summary>
	public class SrtNormLegendViewModel : BindableBase
	{
		public double Level
		{
			get => level;
			set => SetProperty(ref level, value);
		}

		public double Percentage
		{
			get => percentage;
			set => SetProperty(ref percentage, value);
		}

		/// <summary>
		/// Level starts at 50. Percentage, norm type and syllabication start at their defaults.
		/// </summary>
		private double level = 50;

		private double percentage;

		public SrtNormLegendViewModel() : base()
		{
		}

		public Syllabication NormSyllabics
		{
			get => normSyllabics;
			set => SetProperty(ref normSyllabics, value);
		}

		public NormTypes NormType
		{
			get => normType;
			set => SetProperty(ref normType, value);
		}

		private NormTypes normType;

		private Syllabication normSyllabics;
	}
}
