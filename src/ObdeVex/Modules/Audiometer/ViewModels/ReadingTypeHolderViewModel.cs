/*
 * Two-way mirror of a ReadingTypeHolder. Each property setter writes the new value into Model only
 * when SetProperty reports a change, and the model's ReadingTypeModelChanged event pulls all
 * values back through UpdateFromModel. The selected ear starts from the saved audiogram layout and
 * is reset to Right when settings are saved with both ears on one graph.
 */
using Prism.Events;
using Prism.Mvvm;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Model.Audiometry;
using ObdeVex.Domain;

namespace ObdeVex.Modules.Audiometer.ViewModels
{
	public class ReadingTypeHolderViewModel : BindableBase
	{
		AidedType aidedType;
		ConductionType conductionType;
		bool masked;

		ReadingTypeHolder model;
		bool noResponse;
		Ear selectedEar;
		SettingsService settingsService;
		Syllabication syllabication;

		/// <summary>
		/// Assigning Model runs UpdateFromModel, so the view model first takes the new holder's
		/// values. Only then is SelectedEar overridden from the layout: Right for
		/// BothEarsOnSameGraph, Binaural otherwise.
		/// </summary>
		public ReadingTypeHolderViewModel(SettingsService settingsService, IEventAggregator eventAggregator)
		{
			if (eventAggregator != null)
			{
				eventAggregator.GetEvent<SettingsSaveEvent>()
					.Subscribe(SettingsSaved);
			}
			Model = new ReadingTypeHolder();

			if (settingsService != null)
			{
				this.settingsService = settingsService;
                SelectedEar = settingsService.AudiogramLayout == AudiogramLayout.BothEarsOnSameGraph ? Ear.Right : Ear.Binaural;
			}
		}

		public AidedType AidedType
		{
			get => aidedType;
			set
			{
				if (SetProperty(ref aidedType, value))
				{
					Model.AidedType = value;
				}
			}
		}

		public ConductionType ConductionType
		{
			get => conductionType;
			set
			{
				if (SetProperty(ref conductionType, value))
				{
					Model.ConductionType = value;
				}
			}
		}

		public bool Masked
		{
			get => masked;
			set
			{
				if (SetProperty(ref masked, value))
				{
					Model.Masked = value;
				}
			}
		}

		/// <summary>
		/// Setting a different holder subscribes to its change event and copies its values at once;
		/// assigning the same instance does nothing.
		/// </summary>
		public ReadingTypeHolder Model
		{
			get => model;
			internal set
			{
				if (model != value)
				{
					model = value;
					model.ReadingTypeModelChanged += Model_ReadingTypeModelChanged;
					UpdateFromModel();
				}
			}
		}

		public bool NoResponse
		{
			get => noResponse;
			set
			{
				if (SetProperty(ref noResponse, value))
				{
					Model.NoResponse = value;
				}
			}
		}

		public Ear SelectedEar
		{
			get => selectedEar;
			set
			{
				if (SetProperty(ref selectedEar, value))
				{
					Model.SelectedEar = value;
					SetDefault(value);
				}
			}
		}

		public Syllabication Syllabication
		{
			get => syllabication;
			set
			{
				if (SetProperty(ref syllabication, value))
				{
					Model.Syllabication = value;
				}
			}
		}

		void Model_ReadingTypeModelChanged(object sender, System.EventArgs e)
		{
			UpdateFromModel();
		}

		/// <summary>
		/// Only Ear.Both forces unmasked air conduction; every other ear leaves the current values
		/// alone.
		/// </summary>
		void SetDefault(Ear ear)
		{
			switch (ear)
			{
				case Ear.Both:
					Masked = false;
					ConductionType = ConductionType.Air;
					break;
				default:
					return;
			}
		}

		void SettingsSaved()
		{
			if (settingsService.AudiogramLayout == AudiogramLayout.BothEarsOnSameGraph)
			{
				SelectedEar = Ear.Right;
			}
		}

		/// <summary>
		/// SelectedEar is copied first, so any defaults SetDefault applies for Ear.Both are then
		/// overwritten by the model's own Masked and ConductionType.
		/// </summary>
		void UpdateFromModel()
		{
			SelectedEar = Model.SelectedEar;
			Masked = Model.Masked;
			NoResponse = Model.NoResponse;
			ConductionType = Model.ConductionType;
			Syllabication = Model.Syllabication;
			AidedType = Model.AidedType;
		}
	}
}
