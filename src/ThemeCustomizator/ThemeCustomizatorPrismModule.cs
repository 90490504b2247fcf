/*
 * Prism module that sets up the theme at start-up. RegisterTypes builds one SettingsService over
 * the default application settings, registers that instance for injection and immediately applies
 * the stored colours. OnInitialized then attaches the settings view to a named region.
 */
using ObdeVex.Modules.Common.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using ThemeCustomizator.Services;
using ThemeCustomizator.Tools;
using ThemeCustomizator.Views;

namespace ThemeCustomizator
{
    public class ThemeCustomizatorPrismModule : IModule
    {
        SettingsService settingsService;

        #region IModule Methods
        /// <summary>
        /// Notifies the module that it has been initialized.
        /// </summary>
        /// <param name="containerProvider"></param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();

            // View discovery: the region creates the view itself when a region with this name
            // exists.
            regionManager.RegisterViewWithRegion("ContentSettingsRegion", typeof(ThemeCustomizatorView));
        }

        /// <summary>
        /// Registers the <see cref="ThemeCustomizatorPrismModule"/>'s types with the container.
        /// </summary>
        /// <param name="containerRegistry"></param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            settingsService = new SettingsService(Properties.Settings.Default);
            // Registering the instance makes every resolve of SettingsService, such as for the
            // view model, return this same object.
            containerRegistry.RegisterInstance(typeof(SettingsService), settingsService);

            Customizator customizator = new Customizator(new SettingsThemeColorService(settingsService));
            // Colours are applied here, during type registration, before any view is added to a
            // region.
            customizator.ApplyColors();
        }

        #endregion
    }
}
