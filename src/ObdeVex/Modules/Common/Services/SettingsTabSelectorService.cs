using System.Linq;
using System.Windows;
using Prism.Regions;

namespace ObdeVex.Modules.Common.Services
{
    /// <summary>
    /// Selects a page of the settings dialog by the type of its view model.
    /// </summary>
    public class SettingsTabSelectorService
    {
        private readonly IRegionManager regionManager;

        public SettingsTabSelectorService(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }

        /// <summary>
        /// Activates the first view of the region whose view model is a
        /// <typeparamref name="TViewModel"/>; false when the region or such a view does not exist.
        /// </summary>
        public bool SelectTab<TViewModel>(string regionName)
        {
            if (!regionManager.Regions.ContainsRegionWithName(regionName))
            {
                return false;
            }

            IRegion region = regionManager.Regions[regionName];
            object view = region.Views.FirstOrDefault(v => (v as FrameworkElement)?.DataContext is TViewModel);
            if (view == null)
            {
                return false;
            }

            region.Activate(view);
            return true;
        }
    }
}
