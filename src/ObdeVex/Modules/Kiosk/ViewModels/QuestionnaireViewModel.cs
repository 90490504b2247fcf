/*
 * One question screen. It shows a question with up to three answers and records the chosen answer
 * with the patient information service before moving on. Forward takes a string parameter: the
 * view passes the picked answer, which is stored with the question under this screen's Id, and
 * then ForwardId is requested. The first answer always counts; the second and third count only
 * when non-empty, and their setters raise notifications for the derived flags and the count so the
 * layout updates.
 */
using ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Modules.Kiosk.Services;
using Prism.Commands;
using System.Windows.Input;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class QuestionnaireViewModel : BaseViewModel
    {
        private readonly IPatientInformationService patientInformationService;
        private string answerFirst;
        private string answerSecond;
        private string answerThird;
        private ICommand back;
        private int backId;
        private ICommand forward;
        private int forwardId;
        private QuestionnaireAllignmentOptions allignmentOption;
        private string questionText;

        public QuestionnaireViewModel(IPatientInformationService patientInformationService)
        {
            this.patientInformationService = patientInformationService;
            // The command parameter supplied by the view becomes the stored response.
            Forward = new DelegateCommand<string>(FinalizeQuestionnaire);
            Back = new DelegateCommand(() => OnChangeViewRequest(new ChangeViewRequestEventsArgs(BackId)));
        }

        public string AnswerFirst
        {
            get => answerFirst;
            set => SetProperty(ref answerFirst, value);
        }

        public string AnswerSecond
        {
            get => answerSecond;
            set
            {
                if (SetProperty(ref answerSecond, value))
                {
                    // The derived properties have no backing field, so their change must be raised
                    // here or the view would keep the old count.
                    RaisePropertyChanged(nameof(AnswerSecondTextProvided));
                    RaisePropertyChanged(nameof(NumberOfActiveAnswers));
                }
            }
        }

        public bool AnswerSecondTextProvided
        {
            get => !string.IsNullOrEmpty(answerSecond);
        }

        public string AnswerThird
        {
            get => answerThird;
            set
            {
                if (SetProperty(ref answerThird, value))
                {
                    RaisePropertyChanged(nameof(AnswerThirdTextProvided));
                    RaisePropertyChanged(nameof(NumberOfActiveAnswers));
                }
            }
        }

        public bool AnswerThirdTextProvided
        {
            get => !string.IsNullOrEmpty(answerThird);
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

        /// <summary>
        /// The first answer is counted without a check. For example, second "No" with the third
        /// empty gives 2; third set with the second empty also gives 2, since each is counted on
        /// its own.
        /// </summary>
        public int NumberOfActiveAnswers
        {
            get
            {
                int result = 1;
                if (AnswerSecondTextProvided)
                {
                    result++;
                }
                if (AnswerThirdTextProvided)
                {
                    result++;
                }
                return result;
            }
        }

        public QuestionnaireAllignmentOptions AllignmentOption
        {
            get => allignmentOption;
            set => SetProperty(ref allignmentOption, value);
        }

        public string QuestionText
        {
            get => questionText;
            set => SetProperty(ref questionText, value);
        }

        private void FinalizeQuestionnaire(string response)
        {
            // The answer is stored before the navigation request, so it is recorded by the time
            // listeners switch screens.
            patientInformationService.SetQuestionnaire(Id, questionText, response);
            OnChangeViewRequest(new ChangeViewRequestEventsArgs(ForwardId));
        }
    }
}
