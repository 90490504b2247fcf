using System.Windows.Input;
using ObdeVex.Modules.Common.Services;
using Prism.Commands;
using Prism.Mvvm;
using ObdeVex.Common.Tools;

namespace ObdeVex.Modules.Common.ViewModels
{
    public class AboutSettingsViewModel : BindableBase
    {
        #region .: Public Properties :.

        private string braleraHomePageAddress;

        public string BraleraHomePageAddress
        {
            get { return braleraHomePageAddress; }
            set { SetProperty(ref braleraHomePageAddress, value); }
        }

        private string braleraMailAddress;

        public string BraleraMailAddress
        {
            get { return braleraMailAddress; }
            set { SetProperty(ref braleraMailAddress, value); }
        }

        private ICommand openMainPage;

        public ICommand OpenMainPage
        {
            get { return openMainPage; }
            set { SetProperty(ref openMainPage, value); }
        }

        private ICommand sendMailTo;

        public ICommand SendMailTo
        {
            get { return sendMailTo; }
            set { SetProperty(ref sendMailTo, value); }
        }

        private string title;

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        #endregion

        #region .: Constructor :.
        public AboutSettingsViewModel(PrintoutSettingsService settings)
        {
            // With a null service the constructor returns early, so Title, both addresses and both
            // commands stay null.
            if (settings == null)
                return;

            Title = I18nResources.Properties.Resources.About;

            BraleraHomePageAddress = settings.BraleraHomePageAddress;
            BraleraMailAddress = settings.BraleraMailAddress;

            // The lambdas capture the service and read its addresses each time a command runs, not
            // the view model's properties. Setting BraleraMailAddress on this object therefore
            // does not change what opens. For example, a service mail value of "a@b" opens
            // "mailto:a@b".
            OpenMainPage = new DelegateCommand(() => IOUtilities.OpenInternetResourceInExternalApp("http://" + settings.BraleraHomePageAddress));
            SendMailTo = new DelegateCommand(() => IOUtilities.OpenInternetResourceInExternalApp("mailto:" + settings.BraleraMailAddress));
            
        }

        /// <summary>
        /// Leaves every property null, including both commands.
        /// </summary>
        internal AboutSettingsViewModel()
        {
        }

        #endregion
    }
}
