/*
 * Drives a patient data form whose Inputs collection may hold any bindable item, although only
 * TextInputViewModel entries are read or written. On activation the form clears every text input,
 * then refills it from the patient information service by matching each stored entry's Guid key
 * against an input's InputGuid. Deactivation, Forward and Back each write the non-empty inputs
 * back to the service through FinalizeForm. The formFinalized flag limits that write to once per
 * activation until something resets it. Forward navigates to ForwardId, while Back asks through a
 * decision popup and navigates to view id 0 only on the yes choice.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels
{
    using Bralera.Common.Services;
    using ObdeVex.Modules.Common.Popup.Abstract;
    using ObdeVex.Modules.Kiosk.Model;
    using ObdeVex.Modules.Kiosk.Services;
    using ObdeVex.Modules.Kiosk.ViewModels.PatientForm;
    using Prism.Commands;
    using Prism.Mvvm;
    using System;
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    public class PatientFormViewModel : BaseViewModel
    {
        #region Fields

        private ICommand back;

        private string buttonText;

        private string decisionPopupContinueSessionText;

        private string decisionPopupLeaveSessionText;

        private string decisionPopupText;

        private ICommand forward;

        private string mainText;

        /// <summary>
        /// True once the inputs have been stored; FinalizeForm returns at once while it is set, so
        /// the deactivation that follows Forward does not write the data a second time.
        /// </summary>
        private bool formFinalized;

        private IPatientInformationService patientInformationService;

        private IPopupController popupController;

        #endregion Fields

        #region Constructors

        public PatientFormViewModel(IPatientInformationService patientInformationService, IPopupController popupController)
        {
            this.popupController = popupController;
            this.patientInformationService = patientInformationService;
            // Only this constructor builds the commands; the parameterless one leaves Back,
            // Forward and both services null.
            this.FillCommands();
        }

        // Constructor for xaml default values.
        public PatientFormViewModel()
        {
        }

        #endregion Constructors

        #region Properties

        public ICommand Back
        {
            get
            {
                return this.back;
            }
            set
            {
                this.SetProperty(ref this.back, value);
            }
        }

        public int BackId { get; internal set; }

        public string ButtonText
        {
            get
            {
                return this.buttonText;
            }
            set
            {
                this.SetProperty(ref this.buttonText, value);
            }
        }

        public string DecisionPopupContinueSessionText
        {
            get
            {
                return this.decisionPopupContinueSessionText;
            }
            set
            {
                this.SetProperty(ref this.decisionPopupContinueSessionText, value);
            }
        }

        public string DecisionPopupLeaveSessionText
        {
            get
            {
                return this.decisionPopupLeaveSessionText;
            }
            set
            {
                this.SetProperty(ref this.decisionPopupLeaveSessionText, value);
            }
        }

        public string DecisionPopupText
        {
            get
            {
                return this.decisionPopupText;
            }
            set
            {
                this.SetProperty(ref this.decisionPopupText, value);
            }
        }

        public ICommand Forward
        {
            get
            {
                return this.forward;
            }
            set
            {
                this.SetProperty(ref this.forward, value);
            }
        }

        public int ForwardId { get; internal set; }

        /// <summary>
        /// Entries that are not TextInputViewModel are skipped by clearing, loading and storing
        /// alike.
        /// </summary>
        public ObservableCollection<BindableBase> Inputs { get; } = new ObservableCollection<BindableBase>();

        public string MainText
        {
            get
            {
                return this.mainText;
            }
            set
            {
                this.SetProperty(ref this.mainText, value);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Activation resets the flag before anything else, so this session can store its data
        /// again.
        /// </summary>
        protected override void IsActiveChanged()
        {
            if (this.IsActive)
            {
                this.formFinalized = false;
                // Clearing comes before loading, so an input with no stored entry shows empty text
                // rather than the text left from an earlier session.
                this.ClearInputs();
                this.LoadPatientInformation();
            }
            else
            {
                this.FinalizeForm();
            }
        }

        private void ClearInputs()
        {
            foreach (var input in this.Inputs)
            {
                var textInput = input as TextInputViewModel;
                if (textInput != null)
                {
                    textInput.TextInput = string.Empty;
                }
            }
        }

        private void FillCommands()
        {
            // The inputs are stored before the view change is requested; when deactivation then
            // calls FinalizeForm, it returns early because the flag is already set.
            this.forward = new DelegateCommand(() =>
            {
                this.FinalizeForm();
                this.OnChangeViewRequest(new ChangeViewRequestEventsArgs(this.ForwardId));
            });
            this.back = new DelegateCommand(() =>
            {
                // The inputs are stored before the popup opens, so the service already holds them
                // whichever choice is made.
                this.FinalizeForm();
                // Only the yes choice navigates, to view id 0; the no choice reopens the form for
                // storing so later edits are kept.
                this.popupController.Pop(new DecisionPopupViewModel(() => { this.OnChangeViewRequest(new ChangeViewRequestEventsArgs(0)); }, () => { this.formFinalized = false; })
                {
                    Text = this.DecisionPopupText,
                    YesText = this.DecisionPopupLeaveSessionText,
                    NoText = this.DecisionPopupContinueSessionText
                });
            });
        }

        /// <summary>
        /// Only text inputs with non-empty text are written. For example, a field cleared to ""
        /// causes no SetData call for its Guid.
        /// </summary>
        private void FinalizeForm()
        {
            if (this.formFinalized)
            {
                return;
            }

            this.formFinalized = true;

            foreach (var input in this.Inputs)
            {
                var textInput = input as TextInputViewModel;
                if (textInput != null && !string.IsNullOrEmpty(textInput.TextInput))
                {
                    this.patientInformationService.SetData(textInput.InputGuid, new DisplayNameAndValuePair
                    {
                        Value = textInput.TextInput,
                        DisplayName = textInput.Label,
                        InputName = textInput.InputName
                    });
                }
            }
        }

        /// <summary>
        /// A linear search that returns the first text input whose InputGuid equals the given guid,
        /// or null when none matches; if two inputs share a Guid, only the first is ever filled.
        /// </summary>
        private TextInputViewModel GetInputByGuid(Guid guid)
        {
            foreach (var input in this.Inputs)
            {
                var textInput = input as TextInputViewModel;
                if (textInput != null)
                {
                    // A CompareTo result of 0 means the two Guids are equal.
                    if (textInput.InputGuid.CompareTo(guid) == 0)
                    {
                        return textInput;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Stored entries whose key matches no input are ignored. Only Value is copied back; the
        /// input keeps its own Label and InputName.
        /// </summary>
        private void LoadPatientInformation()
        {
            foreach (var data in this.patientInformationService.Data)
            {
                var input = this.GetInputByGuid(data.Key);
                if (input != null)
                {
                    var nameValuePair = data.Value;
                    input.TextInput = nameValuePair.Value;
                }
            }
        }
        #endregion Methods
    }
}
