/*
 * A simple text page with main text, forward button text and two commands; each command raises a
 * view-change request with ForwardId or BackId.
 */
using ObdeVex.Modules.Kiosk.Services;
using Prism.Commands;
using System.Windows.Input;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class TextViewModel : BaseViewModel
    {
        private ICommand back;
        private int backId;
        private string buttonForwardText;
        private ICommand forward;
        private int forwardId;
        private string mainText;

        /// <summary>
        /// Both commands read their target id when they run, not when they are built, so ForwardId
        /// and BackId can be set after construction.
        /// </summary>
        public TextViewModel()
        {
            Forward = new DelegateCommand(() =>
            {
                OnChangeViewRequest(new ChangeViewRequestEventsArgs(ForwardId));
            });

            Back = new DelegateCommand(() =>
            {
                OnChangeViewRequest(new ChangeViewRequestEventsArgs(BackId));
            });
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

        public string MainText
        {
            get => mainText;
            set => SetProperty(ref mainText, value);
        }

        /// <summary>
        /// Only forwards to the base implementation.
        /// </summary>
        protected override void OnChangeViewRequest(ChangeViewRequestEventsArgs e)
        {
            base.OnChangeViewRequest(e);
        }
    }
}
