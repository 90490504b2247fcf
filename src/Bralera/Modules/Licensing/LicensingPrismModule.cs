/*
 * Registers the license activation settings view with the region named "LicenseActivationRegion"
 * when the module initializes, using the region manager resolved from the container.
 */
using Bralera.Modules.Licensing.Providers;
using Bralera.Modules.Licensing.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace Bralera.Modules.Licensing
{
    public partial class LicensingPrismModule : IModule
    {

        public void OnInitialized(IContainerProvider containerProvider)
        {
            containerProvider.Resolve<IRegionManager>().RegisterViewWithRegion("LicenseActivationRegion", typeof(LicenseActivationSettingsView));
        }
    }
}
