/*
 * General settings page, placed by its sort hint among the views of its region. On unload it
 * removes the two regions it hosts from the shared region manager, so that a region of the same
 * name can be added again when the page is shown next time.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Prism.Regions;

namespace ObdeVex.Modules.Common.Views
{
    [ViewSortHint("300")]
    public partial class GeneralSettingsView : UserControl
    {
        public GeneralSettingsView()
        {
            InitializeComponent();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            var regionManager = RegionManager.GetRegionManager(this);
            if (regionManager.Regions.ContainsRegionWithName("LicenseActivationRegion"))
            {
                regionManager.Regions.Remove("LicenseActivationRegion");
            }
            if (regionManager.Regions.ContainsRegionWithName("GeneralSettingsAddons"))
            {
                regionManager.Regions.Remove("GeneralSettingsAddons");
            }
        }
    }
}
