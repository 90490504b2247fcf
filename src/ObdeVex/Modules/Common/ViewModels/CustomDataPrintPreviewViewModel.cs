using System.Windows.Media;
using Nuggets.PrintyMcPrintface;
using ObdeVex.Common.Providers;
using ObdeVex.Modules.Common.Services;

namespace ObdeVex.Modules.Common.ViewModels
{
    /// <summary>
    /// The printout header of the custom data the printout settings hold: the custom logo, the
    /// header text and the additional text. The paginator sets the page position on it for each page.
    /// </summary>
    public class CustomDataPrintPreviewViewModel : DocumentMetaData
    {
        private readonly CustomLogoProvider customLogoProvider;
        private readonly IPrintoutSettingsService printoutSettingsService;

        public CustomDataPrintPreviewViewModel(IPrintoutSettingsService printoutSettingsService, CustomLogoProvider customLogoProvider)
        {
            this.printoutSettingsService = printoutSettingsService;
            this.customLogoProvider = customLogoProvider;
        }

        public string AdditionalText => printoutSettingsService?.PrintoutAdditionalText;

        /// <summary>
        /// Null when no custom logo is set.
        /// </summary>
        public ImageSource CustomLogo => customLogoProvider?.CustomLogo;

        public string HeaderText => printoutSettingsService?.PrintoutHeaderText;
    }
}
