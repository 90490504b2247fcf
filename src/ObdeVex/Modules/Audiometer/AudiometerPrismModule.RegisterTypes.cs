/*
 * Registers the audiometer module's types with the Unity container behind Prism. Most
 * registrations go through the Prism registry. Factories that need a resolving lambda or a
 * lifetime manager go through the raw Unity container it exposes. Singletons are made once on
 * first resolve and shared, while plain Register entries give a new object on every resolve.
 */
using Bralera.Common.Licensing.Providers;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.Services;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Interfacing;
using ObdeVex.Model.TestDataParser;
using ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators;
using ObdeVex.Modules.Audiometer.Printing;
using ObdeVex.Modules.Audiometer.Properties;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Audiometer.TonePlayer;
using ObdeVex.Modules.Audiometer.ViewModels;
using ObdeVex.Modules.Audiometer.Views;
using ObdeVex.Modules.Common.Printing;
using ObdeVex.Modules.Common.Services;
using Bralera.Common.Services;
using Prism.Ioc;
using Prism.Unity;
using TeslaIntegration.Connection;
using TeslaIntegration.DeviceController;
using Unity;
using Unity.Lifetime;

namespace ObdeVex.Modules.Audiometer
{
    public partial class AudiometerPrismModule
    {
        /// <summary>
        /// Registers the module's services. The single instances are shared by the screens, the
        /// tone player and the device set-up: one settings store, one device controller provider
        /// with both channel configurators, one cursor, one reading-set locator. The test saver,
        /// empty-test provider, results copier, printout provider and audiogram parser are
        /// registered under names, as Common collects them in arrays.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The underlying Unity container is used for the factory registrations below, which
            // take a resolving lambda and a lifetime manager.
            var container = containerRegistry.GetContainer();
            // The stored settings come in through the internal constructors, which also follow the
            // licence (NIHL, PHL, Bekesy) when a licence provider is registered.
            container.RegisterFactory<SettingsService>(c => new SettingsService(Settings.Default, GetLicenseProvider(c)), new ContainerControlledLifetimeManager());
            // ContainerControlledLifetimeManager keeps the first instance the factory builds, so
            // every consumer shares one settings object.
            container.RegisterFactory<IAutoTestSettingService>(c => new AutoTestSettingService(Settings.Default, GetLicenseProvider(c)), new ContainerControlledLifetimeManager());
            // Built now with two separate holders, and the same instance is handed out on every
            // resolve.
            containerRegistry.RegisterInstance(new ReadingTypeHolderProvider(new ReadingTypeHolder(), new ReadingTypeHolder()));

            containerRegistry.RegisterSingleton<TestDeviceService>();
            containerRegistry.RegisterSingleton<DeviceControllerProvider>();
            containerRegistry.RegisterSingleton<DeviceIsConnectedChangedNotifier>();
            // Both configurators implement one interface under different names, so a collection
            // resolve returns both and neither replaces the other.
            containerRegistry.Register<IDeviceControllerConfigurator, SettingsDeviceControllerConfigurator>(nameof(SettingsDeviceControllerConfigurator));
            containerRegistry.Register<IDeviceControllerConfigurator, AutoTestDeviceConfigurator>(nameof(AutoTestDeviceConfigurator));
            containerRegistry.RegisterSingleton<IPatientResponseService, AudiogramPatientResponseService>();
            containerRegistry.RegisterSingleton<ITestProgressWatcher, TestProgressWatcher>();

            containerRegistry.RegisterSingleton<UserChangedEarNotifier>();
            containerRegistry.RegisterSingleton<ReadingSetViewModelLocator>();
            containerRegistry.RegisterSingleton<SrtProvider>();
            containerRegistry.RegisterSingleton<AudiogramCursorPositionService>();
            containerRegistry.RegisterSingleton<ManualTonePlayer>();
            containerRegistry.RegisterSingleton<LoudSoundMessageService>();
            containerRegistry.RegisterSingleton<CalibrationReminderService>();
            containerRegistry.RegisterSingleton<TestingProhibitedService>();
            containerRegistry.RegisterSingleton<RoomNoiseMonitor>();
            containerRegistry.RegisterSingleton<TonePlayingNotAvailableNotifier>();
            containerRegistry.RegisterSingleton<SettingsViewInjectOnConnectDeviceService>();
            containerRegistry.RegisterSingleton<AudPrintPreviewAddonViewModel>();
            // The factory resolves the registered singleton, so asking for IPrinterPreviewAddon or
            // for the view model type yields the same object.
            container.RegisterFactory<IPrinterPreviewAddon>(c => c.Resolve<AudPrintPreviewAddonViewModel>());
            containerRegistry.RegisterSingleton<AudiogramParser>();
            containerRegistry.Register<IAmpliTestParser, AudiogramParser>("AudParser");
            // Registered without a lifetime, so each resolve builds a new service.
            containerRegistry.Register<IAudiometryTestFromDeviceService, AudiometryTestFromDeviceService>();

            containerRegistry.Register<ITestSaver, AudiometryTestSaver>(nameof(AudiometryTestSaver));
            containerRegistry.Register<IEmptyTestProvider, EmptyAudiometryTestProvider>(nameof(EmptyAudiometryTestProvider));
            containerRegistry.Register<ITestResultsCopyService, ReadingSetsCopyService>(nameof(ReadingSetsCopyService));
            containerRegistry.Register<IPrintoutViewProvider, AudiogramPrintoutViewProvider>(nameof(AudiogramPrintoutViewProvider));

            // Makes the view a navigation target under its type name.
            containerRegistry.RegisterForNavigation<AudiometryView>();
        }

        /// <summary>
        /// Returns null instead of throwing when no licence provider is registered. The factories
        /// above call it when they are first resolved, not at registration, so a provider
        /// registered later by another module is still found.
        /// </summary>
        private static ILicenseProvider GetLicenseProvider(IUnityContainer container)
        {
            return container.IsRegistered<ILicenseProvider>() ? container.Resolve<ILicenseProvider>() : null;
        }
    }
}
