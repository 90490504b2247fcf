using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ObdeVex.Modules.Common.ViewModels;
using Prism.Regions;

namespace ObdeVex.Modules.Common.Views
{
    public partial class SettingsDialogView : UserControl
    {
        /// <summary>
        /// The regions of the dialog and of the settings pages it holds. A region stays with the
        /// region manager until it is removed, and a second region of the same name is refused.
        /// </summary>
        private static readonly string[] RegionNames =
        {
            "ContentSettingsRegion",
            "SettingsDialogAdditionalRegion",
            "PdfSettingsAddons",
            "GeneralSettingsAddons",
            "LicenseActivationRegion",
            "PinExtendedSettingsRegion",
            "CustomResetTimeSettings",
            "ExtendedHelpSettingsAddonRegion",
            "KioskAppDefinitionsRegion",
            "DesignDetailsRegion",
            "CommonAudiometrySettingsTone",
            "CommonAudiometrySettingsSpeech"
        };

        /// <summary>
        /// The pages (the views of ContentSettingsRegion) sit on the left as tabs; Save and Cancel
        /// are below them, beside the views of SettingsDialogAdditionalRegion.
        /// </summary>
        public SettingsDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The region manager of the place the dialog is shown in, found when it is shown.
        /// </summary>
        private IRegionManager regionManager;

        private void SettingsDialogView_Loaded(object sender, RoutedEventArgs e)
        {
            DependencyObject element = this;
            while (element != null && regionManager == null)
            {
                regionManager = RegionManager.GetRegionManager(element);
                element = LogicalTreeHelper.GetParent(element) ?? (element is Visual ? VisualTreeHelper.GetParent(element) : null);
            }

            // The page shown when the dialog was last closed is shown again.
            foreach (object page in ContentSettings.Items)
            {
                if (page.GetType() == SettingsDialogViewModel.SelectedViewType)
                {
                    ContentSettings.SelectedItem = page;
                    break;
                }
            }
        }

        /// <summary>
        /// The dialog is unloaded when its popup closes. Its regions and those of its pages are
        /// removed, so that the dialog can be opened again; pages that were never shown raise no
        /// Unloaded of their own.
        /// </summary>
        private void SettingsDialogView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (regionManager == null)
            {
                return;
            }

            foreach (string regionName in RegionNames)
            {
                if (regionManager.Regions.ContainsRegionWithName(regionName))
                {
                    regionManager.Regions.Remove(regionName);
                }
            }
        }
    }
}
