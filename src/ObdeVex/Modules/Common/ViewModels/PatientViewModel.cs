/*
 * Tracks the selected patient and the test chosen for presentation, and moves the "ModulePesenter"
 * region between the audiometry and immittance views. The constructor subscribes to four sources:
 * the database's patient change, the presented-test service's main test change, the runner's
 * auto-test flag and the aggregator's ChangeModule event. A patient change arms a flag that makes
 * the next recognised test change skip navigation once. IsIndicatorsVisible is driven by both
 * module changes and test selections, whichever arrives last.
 */
using System;
using Obdevex.Common.Popup;
using Bralera.DataProvider;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Services;
using ObdeVex.Common.TestRunner;
using ObdeVex.I18nResources.Properties;
using ObdeVex.Model;
using ObdeVex.Model.TestDataParser;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Common.ViewModels.Popups;
using Prism.Events;
using ModuleType = ObdeVex.Modules.Common.Events.ModuleType;
using Prism.Mvvm;
using Prism.Regions;

namespace ObdeVex.Modules.Common.ViewModels {
	public class PatientViewModel : BindableBase {
		private readonly IDatabase database;
		private readonly IPopupController popupController;
		private readonly IRegionManager regionManager;
		private readonly AmpliTestLoader testLoader;
		private readonly ApplicationUpdaterService updateService;
		private bool autoTesting;
		private bool isIndicatorsVisible;
		private bool isPatientChanged;
		/// <summary>
		/// Last tympanometry test passed on for the immittance view; only
		/// SelectedTestChangedHandler assigns it.
		/// </summary>
		private StagingTest tympTest;

		public PatientViewModel( IDatabaseProvider databaseProvider, AmpliTestLoader testLoader, PresentedTestService selectedTestProvider,
		                         IRegionManager regionManager, IPopupController popupController, IEventAggregator eventAggregator, 
		                         ObdeVex.Common.TestRunner.Runner runner, ApplicationUpdaterService updateService ) {
			this.testLoader       = testLoader; 
			this.regionManager    = regionManager;
			this.popupController  = popupController;
			this.updateService    = updateService;

			if( databaseProvider != null ) {
				database = databaseProvider.Database;
			}

			// A null runner leaves AutoTesting false, since nothing ever sets it.
			if( runner != null ) {
				runner.AutoTestRunningChanged += OnAutoTestRunningChanged;
			}

			database.PatientChanged         += ( a, b ) => PatientChanged();
			selectedTestProvider.MainTestChangedEvent +=  SelectedTestChangedHandler;
			
			
			// Without an aggregator, module changes never touch IsIndicatorsVisible.
			if( eventAggregator != null ) { eventAggregator.GetEvent<ChangeModule>().Subscribe( ChangeModuleHandler ); }
			
			// Indicators start visible until a module change or a test selection says otherwise.
			IsIndicatorsVisible = true;
		}

		public bool AutoTesting {
			get => autoTesting; private set => SetProperty( ref autoTesting, value );
		}

		public bool IsIndicatorsVisible {
			get => isIndicatorsVisible; set => SetProperty( ref isIndicatorsVisible, value );
		}

		/// <summary>
		/// Plain auto-property: assigning it raises no PropertyChanged, unlike the other properties
		/// here.
		/// </summary>
		public IPatient Patient { get; set; }

		public StagingTest TympTest {
			get => tympTest;
			set => SetProperty( ref tympTest, value );
		}

		/// <summary>
		/// Leaves every dependency null and subscribes to nothing.
		/// </summary>
		protected PatientViewModel() { }

		private void ChangeModuleHandler( ModuleType obj ) {
			// Indicators show only for the two audiometry modules; any other module hides them.
			IsIndicatorsVisible = ( obj == ModuleType.AudiometryTone ) || ( obj == ModuleType.AudiometrySpeech );
		}

		private void OnAutoTestRunningChanged( bool running ) {
			AutoTesting = running;
		}

		private void PatientChanged() {
			Patient          = database.SelectedPatient;
			// Arms the one-shot flag read by SelectedTestChangedHandler.
			isPatientChanged = true;
		}

		private void SelectedTestChangedHandler(object sender, StagingTest test ) {
			// A null test, or data whose type the loader cannot determine, is ignored and leaves
			// isPatientChanged as it was.
			if( test != null && testLoader.TryGetTestType( test.Data, out var type ) ) {
				// Right after a patient change, the first recognised test only clears the flag:
				// patient changes, then a tympanometry test is selected, so no navigation happens,
				// TympTest keeps its old value and the flag resets.
				if( !isPatientChanged ) {
					if( type == TestType.Audiometry ) {
						regionManager.RequestNavigate( "ModulePesenter", new Uri( "AudiometryView", UriKind.Relative ) );

						IsIndicatorsVisible = true;
					} else if( type == TestType.Tympanometry ) {
						regionManager.RequestNavigate( "ModulePesenter", new Uri( "ImmitanceView", UriKind.Relative ) );
						TympTest = test;
						IsIndicatorsVisible = false;
					} else {
						// Any other test type shows a message made of a localised prefix and the
						// type name.
						popupController.Pop( new MessagePopupViewModel( ObdeVex.I18nResources.Properties.Resources.Could_not_open_view + type.ToString() ) );
					}
				}

				// Cleared for every recognised test, so at most one test change is skipped per
				// patient change.
				isPatientChanged = false;
			}
		}
	}
}
