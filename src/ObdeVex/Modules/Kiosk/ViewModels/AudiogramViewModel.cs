/*
 * Shows the patient's audiogram on the kiosk. When the view becomes active, it takes the current
 * staging test from the patient information service and parses its data into reading sets,
 * wrapping each set as a tone reading-set view model for the chart. It also builds a
 * frequency-to-pass-level map from the auto-test frequency settings and reads the printout setting
 * that decides whether pass levels are shown. Forward and Back raise a change-view request
 * carrying ForwardId or BackId. A test is re-evaluated only when a different, non-null one
 * arrives, so activating again with the same test leaves the chart as it was.
 */
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Kiosk.Services;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class AudiogramViewModel : BaseViewModel
    {
		private AudiogramParser audiogramParser;
		private readonly IAutoTestSettingService autoTestSettingService;
        private ICommand back;
        private int backId;
        private string buttonForwardText;
        private ICommand forward;
        private int forwardId;
        private bool isPassLevelsVisible;
        private readonly IKioskPrintoutSettingsService kioskPrintoutSettingsService;
        private string mainText;
        private Dictionary<ushort, short> passLevels;
        private readonly IPatientInformationService patientInformationService;
        private StagingTest test;
        private ObservableCollection<BaseReadingSetViewModel> tests;

        /// <summary>
        /// All four services are required: a null one throws ArgumentNullException before any field
        /// is assigned. The command lambdas read ForwardId and BackId when they run, not now, so
        /// ids set after construction are the ones used.
        /// </summary>
        public AudiogramViewModel(IPatientInformationService patientInformationService, IKioskPrintoutSettingsService kioskPrintoutSettingsService, IAutoTestSettingService autoTestSettingService, AudiogramParser audiogramParser)
        {
			if (kioskPrintoutSettingsService == null) { throw new ArgumentNullException(nameof(kioskPrintoutSettingsService)); }
			if (autoTestSettingService == null) { throw new ArgumentNullException(nameof(autoTestSettingService)); }
			if (patientInformationService == null) { throw new ArgumentNullException(nameof(patientInformationService)); }
			if (audiogramParser == null) { throw new ArgumentNullException(nameof(audiogramParser)); }

			this.audiogramParser = audiogramParser;
			this.patientInformationService = patientInformationService;
			this.kioskPrintoutSettingsService = kioskPrintoutSettingsService;
			this.autoTestSettingService = autoTestSettingService;
			Forward = new DelegateCommand(() => OnChangeViewRequest(new ChangeViewRequestEventsArgs(ForwardId)));
            Back = new DelegateCommand(() => OnChangeViewRequest(new ChangeViewRequestEventsArgs(BackId)));
        }

        /// <summary>
        /// This constructor leaves the services, commands and collections unset.
        /// </summary>
        public AudiogramViewModel()
        {
        }

        public ICommand Back
        {
            get => back;
            set => SetProperty(ref back, value);
        }

        public int BackId
        {
            get => backId;
            set => SetProperty(ref backId, value);
        }

        public string ButtonForwardText
        {
            get => buttonForwardText;
            set => SetProperty(ref buttonForwardText, value);
        }

        public ICommand Forward
        {
            get => forward;
            set => SetProperty(ref forward, value);
        }

        public int ForwardId
        {
            get => forwardId;
            set => SetProperty(ref forwardId, value);
        }

        public IconSets IconsSet
        {
            get => IconSets.KIOSK;
        }

        public bool IsPassLevelsVisible
        {
            get => isPassLevelsVisible;
            set => SetProperty(ref isPassLevelsVisible, value);
        }

        public string MainText
        {
            get => mainText;
            set => SetProperty(ref mainText, value);
        }

        /// <summary>
        /// Keyed by frequency (cast to ushort) with that frequency's pass level as the value; only
        /// frequencies that are both presented and pass-level-enabled appear in it.
        /// </summary>
        public Dictionary<ushort, short> PassLevels
        {
            get => passLevels;
            set => SetProperty(ref passLevels, value);
        }

        public ObservableCollection<BaseReadingSetViewModel> Tests
        {
            get => tests;
            set => SetProperty(ref tests, value);
        }

        /// <summary>
        /// Only activation loads the test; deactivation leaves the last audiogram in place.
        /// </summary>
        protected override void IsActiveChanged()
        {
            if (IsActive)
            {
                Test = patientInformationService.Test;
            }
        }

        protected override void OnChangeViewRequest(ChangeViewRequestEventsArgs e)
        {
            base.OnChangeViewRequest(e);
        }

        /// <summary>
        /// Setter only: a null value, or the same test again, is ignored, so the previous audiogram
        /// and pass levels stay on screen.
        /// </summary>
        private StagingTest Test
        {
            set
            {
                if (test != value && value != null)
                {
					test = value;
					EvaluateAudiogramData(test);
                }
            }
        }

		private void EvaluateAudiogramData(StagingTest stagingTest)
		{
			// Dispatcher.Invoke runs the whole update on the UI thread, because it replaces bound
			// properties and fills an ObservableCollection; the caller waits until it finishes.
			Application.Current.Dispatcher.Invoke(() =>
				{
					// A fresh collection is assigned before parsing, so if TryParse fails the
					// chart shows no readings while pass levels are still refreshed below.
					Tests = new ObservableCollection<BaseReadingSetViewModel>();
					if (audiogramParser.TryParse(stagingTest.Data, out AudiometryTest audiometryTest))
					{
						Tests.AddRange(audiometryTest.ReadingSets.Select(e => new ToneReadingSetViewModel(e, new BasicTestColorProvider())));
					}
					// ToDictionary throws ArgumentException if two selected entries share the same
					// frequency after the ushort cast.
					PassLevels = autoTestSettingService.Frequencies.Where(f => f.IsPresented && f.IsPassLevelEnabled)
						 .ToDictionary(t => (ushort)t.Frequency, t => t.PassLevel);
					IsPassLevelsVisible = kioskPrintoutSettingsService.IsPassLevelsVisible;
				});
		}
	}
}
