/*
 * A screen with a picture and text. It holds the image, its display size (400 by 400 until
 * changed), the main text, the forward-button label and a picture position option for the view to
 * bind. Forward and Back raise a change-view request for ForwardId or BackId. Nothing is loaded on
 * activation: all content comes from whoever sets these properties.
 */
using ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Modules.Kiosk.Services;
using Prism.Commands;
using System.Windows.Media;
using System.Windows.Input;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class PictureViewModel : BaseViewModel
    {
        private ICommand back;
        private int backId;
        private string buttonForwardText;
        private ICommand forward;
        private int forwardId;
        private ImageSource mainPicture;
        /// <summary>
        /// Defaults used until a size is assigned.
        /// </summary>
        private double pictureHeight = 400;
        private double pictureWidth = 400;
        private string mainText;
        private PicturePositionOptions picturePositionOption;

        public PictureViewModel()
        {
            // The lambdas read ForwardId and BackId when executed, so ids assigned after
            // construction are the ones requested.
            Forward = new DelegateCommand(() => OnChangeViewRequest(new ChangeViewRequestEventsArgs(ForwardId)));
            Back = new DelegateCommand(() => OnChangeViewRequest(new ChangeViewRequestEventsArgs(BackId)));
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

        public ImageSource MainPicture
        {
            get => mainPicture;
            set => SetProperty(ref mainPicture, value);
        }

        public double PictureHeight
        {
            get => pictureHeight;
            set => SetProperty(ref pictureHeight, value);
        }

        public double PictureWidth
        {
            get => pictureWidth;
            set => SetProperty(ref pictureWidth, value);
        }

        public string MainText
        {
            get => mainText;
            set => SetProperty(ref mainText, value);
        }

        public PicturePositionOptions PicturePostitionOption
        {
            get => picturePositionOption;
            set => SetProperty(ref picturePositionOption, value);
        }
        /// <summary>
        /// Adds nothing to the base: the request goes straight to ChangeViewRequest subscribers.
        /// </summary>
        protected override void OnChangeViewRequest(ChangeViewRequestEventsArgs e)
        {
            base.OnChangeViewRequest(e);
        }
    }
}
