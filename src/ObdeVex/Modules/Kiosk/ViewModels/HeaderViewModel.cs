/*
 * Holds the kiosk header's bindable state: a logo image, two text lines and a separate visibility
 * flag for each, all raising change notifications through SetProperty. It has no logic of its own.
 * The visibility flags are independent of whether a text or logo is set, so whoever fills it must
 * set both.
 */
using ObdeVex.Modules.Kiosk.Tools;
using Prism.Mvvm;
using System.Windows.Media;


namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class HeaderViewModel : BindableBase
    {
        private string headerText1;
        private string headerText2;
        private bool logoVisible;
        private bool headerText1Visible;
        private bool headerText2Visible;
        private ImageSource headerLogo;


        /// <summary>
        /// Internal, so only code in this assembly can create the header model; every field starts
        /// null or false.
        /// </summary>
        internal HeaderViewModel()
        {
        }

        public ImageSource HeaderLogo
        {
            get { return headerLogo; }
            set { SetProperty(ref headerLogo, value); }
        }

        public string HeaderText1
        {
            get { return headerText1; }
            set { SetProperty(ref headerText1, value); }
        }

        public string HeaderText2
        {
            get { return headerText2; }
            set { SetProperty(ref headerText2, value); }
        }

        public bool LogoVisible
        {
            get { return logoVisible; }
            set { SetProperty(ref logoVisible, value); }
        }

        public bool HeaderText1Visible
        {
            get { return headerText1Visible; }
            set { SetProperty(ref headerText1Visible, value); }
        }

        public bool HeaderText2Visible
        {
            get { return headerText2Visible; }
            set { SetProperty(ref headerText2Visible, value); }
        }
    }
}
