/*
 * Keeps an image of the custom printout logo in step with the stored settings. The constructor
 * subscribes RefreshLogo to the settings-saved event and then runs it once, so CustomLogo is set
 * from the start and rebuilt after each save.
 */
using ObdeVex.Common.Tools.WPF;
using ObdeVex.Modules.Common;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Services;
using System.Windows.Media;
using Prism.Events;

namespace ObdeVex.Common.Providers
{
    public class CustomLogoProvider
    {
        private IPrintoutSettingsService settings;

        public CustomLogoProvider(IPrintoutSettingsService settings, IEventAggregator eventAggregator)
        {
            this.settings = settings;
            // Rebuilds the logo once the settings pages have stored their values, so printouts pick
            // up a changed logo without a restart.
            eventAggregator.GetEvent<SettingsSaveCompletedEvent>().Subscribe(this.RefreshLogo);
            this.RefreshLogo();
        }

        public ImageSource CustomLogo { get; private set; }

        private void RefreshLogo()
        {
            // A null or empty byte array means no logo, so CustomLogo is reset to null rather than
            // keeping an earlier image.
            if (this.settings.CustomLogoAsByteArray != null && this.settings.CustomLogoAsByteArray.Length > 0)
            {
                this.CustomLogo = ImageUtilities.ByteArrayToBitmapImage(this.settings.CustomLogoAsByteArray);
            }
            else
            {
                this.CustomLogo = null;
            }
        }
    }
}
