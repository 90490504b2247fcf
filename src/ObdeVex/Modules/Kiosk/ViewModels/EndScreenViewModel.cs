/*
 * Presents the kiosk's closing screen with bindable main and button texts and a finish command
 * that asks for the view with id 0, the same id HostViewModel uses for its first view and after
 * user inactivity.
 */
using ObdeVex.Modules.Kiosk.Services;
using Prism.Commands;
using System.Windows.Input;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class EndScreenViewModel : BaseViewModel
    {
        private string finishButtonText;
        private ICommand finishCommand;
        private string mainText;

        public EndScreenViewModel()
        {
            // Only the command is created here; the two texts are left for other code to set.
            FinishCommand = new DelegateCommand(() =>
            {
                OnChangeViewRequest(new ChangeViewRequestEventsArgs(0));
            });
        }

        public string FinishButtonText
        {
            get { return finishButtonText; }
            set { SetProperty(ref finishButtonText, value); }
        }

        public ICommand FinishCommand
        {
            get { return finishCommand; }
            set { SetProperty(ref finishCommand, value); }
        }

        public string MainText
        {
            get { return mainText; }
            set { SetProperty(ref mainText, value); }
        }
    }
}
