/*
 * Wires the audiometer module into the Prism shell when the module loads. The region manager maps
 * each view type to a named region, so Prism creates those views whenever the regions appear. Two
 * popup view models are then paired with the shared blocking-work view, and two services are
 * resolved so the container builds them at startup.
 */
using ObdeVex.Modules.Audiometer.ViewModels;
using ObdeVex.Modules.Audiometer.Views;
using ObdeVex.Modules.Audiometer.Views.Modules;
using ObdeVex.Modules.Common.Popup.Abstract;
using log4net;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System.Windows;

namespace ObdeVex.Modules.Audiometer
{
    public partial class AudiometerPrismModule : IModule
    {
        private IRegionManager regionManager;


        public void OnInitialized(IContainerProvider containerProvider)
        {
            this.regionManager = containerProvider.Resolve<IRegionManager>();

            this.regionManager.RegisterViewWithRegion("ModulePesenter", typeof(AudiometryView));
            this.regionManager.RegisterViewWithRegion("ContentSettingsRegion", typeof(ToneSettingsView));
            // Both settings views go into the same region, and Prism holds each view registered
            // there.
            this.regionManager.RegisterViewWithRegion("ContentSettingsRegion", typeof(SpeechSettingsView));
            this.regionManager.RegisterViewWithRegion("CommonAudiometrySettingsTone", typeof(CommonAudiometrySettingsView));
            // The same view type is registered for the tone and the speech region, so each region
            // gets its own instance.
            this.regionManager.RegisterViewWithRegion("CommonAudiometrySettingsSpeech", typeof(CommonAudiometrySettingsView));
            this.regionManager.RegisterViewWithRegion("ModulesSelection", typeof(AudiometryToneSelectorView));
            this.regionManager.RegisterViewWithRegion("ModulesSelection", typeof(AudiometrySpeechSelectorView));
            this.regionManager.RegisterViewWithRegion("TeslaIndicatorRegion", typeof(TeslaConnectionIndicatorView));
            this.regionManager.RegisterViewWithRegion("IndicatorsTable", typeof(IndicatorsTableView));
            this.regionManager.RegisterViewWithRegion("DeviceSettingsRegion", typeof(DeviceSettingsToolbarView));

            var popupController = containerProvider.Resolve<IPopupController>();
            // Both view models are paired with the same blocking-work view.
            popupController.Register<Common.Views.BlockingWorkView, DownloadAudiogramDataViewModel>();
            popupController.Register<Common.Views.BlockingWorkView, RunLoadItsAutoTestViewModel>();

            // Services that work on their own (the both-ears notice, the settings pages shown when a
            // device connects) are made here, as nothing else asks for them.
            containerProvider.Resolve<Services.TonePlayingNotAvailableNotifier>();
            containerProvider.Resolve<Services.SettingsViewInjectOnConnectDeviceService>();
        }
    }
}
