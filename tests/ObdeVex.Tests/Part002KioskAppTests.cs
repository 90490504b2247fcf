/*
 * Drives pieces of the Kiosk start without opening a window. The screen-mode and screen-adjustment
 * interpreters are fed argument arrays. The focus notifier must raise FocusChanged with itself as
 * sender. The localization service is built the way a first start builds it: an empty saved
 * culture and a callback that saves the culture chosen later. The exit test publishes
 * OnAppExitBeforeDisposing and only then disposes the container, so a subscriber can still resolve
 * services when it hears the event. The second class replays the start's registrations, then both
 * modules' RegisterTypes, and resolves every listed service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Bralera.Common.Logging;
using Bralera.Common.Services;
using Bralera.Common.Tools.Prism.PermanentService;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Services;
using ObdeVex.Modules.Common;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Common.Tools;
using Prism.Events;
using Prism.Ioc;
using Prism.Unity;
using Unity;
using Xunit;
using I18n = ObdeVex.I18nResources.Properties.Resources;

namespace ObdeVex.Tests
{
    /// <summary>
    /// The Kiosk program's start (002): the argument interpreters of the shell, the focus notifier
    /// behind the content height, the localization the start builds, and the exit sequence.
    /// </summary>
    [Collection("UI culture")]
    public class Part002KioskAppTests
    {
        [Fact]
        public void TheScreenModeIsTheLastModeArgumentAndAWindowWithoutOne()
        {
            // "-pcmode" is not a screen-mode argument, so with no mode argument at all the result
            // is Window.
            Assert.Equal(EScreenMode.Window, ScreenModeArgumentsInterpreter.GetScreenMode(new[] { "-pcmode" }));
            // Matching ignores case, as "-FullScreen" shows, and "-emulator" leaves the mode
            // alone.
            Assert.Equal(EScreenMode.FullScreen, ScreenModeArgumentsInterpreter.GetScreenMode(new[] { "-FullScreen", "-emulator" }));
            // Both arguments are modes, and the later one, NoTopBarWindow, wins over "-window".
            Assert.Equal(EScreenMode.NoTopBarWindow, ScreenModeArgumentsInterpreter.GetScreenMode(new[] { "-window", "-notopbarwindow" }));
        }

        [Fact]
        public void TheWindowSizeAndScaleAreReadOnlyWhenTheyAreValid()
        {
            // The same instance is reused below to show what a second call keeps from the first.
            var adjustment = new ScreenAdjustmentArgumentsInterpreter();
            // "-fullscreen" is skipped by this interpreter, and "0.5x0.75" splits into an X of 0.5
            // and a Y of 0.75.
            Assert.True(adjustment.TryInterpreteArguments(new[] { "-fullscreen", "-size=1280x720", "-scale=0.5x0.75" }));
            Assert.Equal(1280, adjustment.AppScreenWidth);
            Assert.Equal(720, adjustment.AppScreenHeight);
            Assert.Equal(0.5, adjustment.GetScaleFactorX());
            Assert.Equal(0.75, adjustment.GetScaleFactorY());

            // A call that gives only a size leaves the X scale at 1, not at the earlier 0.5, so
            // each successful call starts from the default scale.
            Assert.True(adjustment.TryInterpreteArguments(new[] { "-size=800x600" }));
            Assert.Equal(1, adjustment.GetScaleFactorX());

            var rejecting = new ScreenAdjustmentArgumentsInterpreter();
            // A scale given as a single number is rejected.
            Assert.False(rejecting.TryInterpreteArguments(new[] { "-scale=2" }));
            // A zero height is rejected.
            Assert.False(rejecting.TryInterpreteArguments(new[] { "-size=1280x0" }));
            // An unreadable scale fails the whole call even though the size beside it is valid.
            Assert.False(rejecting.TryInterpreteArguments(new[] { "-size=1280x720", "-scale=big" }));
            // After only failed calls the width is still 0, so the valid 1280x720 from the
            // previous call was not kept.
            Assert.Equal(0, rejecting.AppScreenWidth);
            Assert.Equal(1, rejecting.GetScaleFactorY());
        }

        [Fact]
        public void TheFocusNotifierTellsItsListenersWhetherAFieldGotOrLostTheFocus()
        {
            // Listeners must cast the event args to FocusNotifierEventArgs to read GetFocus.
            var notifier = new FocusOnEditableNotifier();
            var told = new List<bool>();
            notifier.FocusChanged += (sender, e) =>
            {
                Assert.Same(notifier, sender);
                told.Add(((FocusNotifierEventArgs)e).GetFocus);
            };

            notifier.NotifyFocusOnEditableChanged(true);
            notifier.NotifyFocusOnEditableChanged(false);

            // Both values are already recorded when the calls return, in call order, so the event
            // is raised synchronously.
            Assert.Equal(new[] { true, false }, told);
        }

        [Fact]
        public void WithNoSavedCultureTheStartKeepsTheSystemsAndSavesTheOneChosenLater()
        {
            // The thread's UI culture and the resources' culture are both restored in finally,
            // because other classes in the "UI culture" collection read them.
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            CultureInfo resourcesBefore = I18n.Culture;
            try
            {
                // A known UI culture is fixed first, so the culture the service falls back to is
                // predictable.
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                var saved = new List<string>();

                // As App.RegisterTypes builds it: the saved culture of a first start is empty.
                var service = new LocalizationService(typeof(I18n), "", saved.Add);
                // With an empty saved culture the service reports the thread's UI culture and does
                // not call the save callback.
                Assert.Equal("en-US", service.GetCurrentCultureInfo().Name);
                Assert.Empty(saved);

                // Choosing a culture calls the callback once with its name and switches the I18n
                // resources to it.
                service.SetCurrentCultureInfo(CultureInfo.GetCultureInfo("fr-FR"));
                Assert.Equal(new[] { "fr-FR" }, saved);
                Assert.Equal("fr-FR", I18n.Culture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
                // The process-wide default is cleared so that no culture set during this test
                // carries over to later tests.
                CultureInfo.DefaultThreadCurrentUICulture = null;
                I18n.Culture = resourcesBefore;
            }
        }

        /// <summary>Subscribes to the exit event and records what it sees.</summary>
        public class ExitWatcher : IDisposable
        {
            /// <summary>
            /// The subscription is made in the constructor, so the watcher must be resolved before
            /// the event is published, or it hears nothing.
            /// </summary>
            public ExitWatcher(IEventAggregator eventAggregator, IContainerProvider container)
            {
                eventAggregator.GetEvent<OnAppExitBeforeDisposing>().Subscribe(() =>
                {
                    // If the container had already disposed the watcher, the entry would read
                    // "exit after disposal" instead.
                    Seen.Add(Disposed ? "exit after disposal" : "exit");
                    // Resolving the arguments service inside the handler shows that the container
                    // still serves resolutions at that moment.
                    Seen.Add(container.Resolve<IApplicationArgumentsService>().Arguments[0]);
                });
            }

            public List<string> Seen { get; } = new List<string>();

            public bool Disposed { get; private set; }

            /// <summary>
            /// The watcher is registered as a singleton, so disposing the container reaches this
            /// method.
            /// </summary>
            public void Dispose()
            {
                Disposed = true;
                Seen.Add("disposed");
            }
        }

        [Fact]
        public void OnExitTheServicesHearTheExitEventWhileTheContainerStandsThenAreDisposed()
        {
            var registry = new UnityContainerExtension(new UnityContainer());
            registry.RegisterSingleton<IEventAggregator, EventAggregator>();
            registry.RegisterInstance<IApplicationArgumentsService>(new ApplicationArgumentsService(new[] { "-pcmode" }));
            registry.RegisterSingleton<ExitWatcher>();
            // This is the same registry, used through its resolving interface.
            IContainerProvider container = registry;
            var watcher = container.Resolve<ExitWatcher>();

            // App.AppExitHandler after the key hook is released.
            container.Resolve<IEventAggregator>().GetEvent<OnAppExitBeforeDisposing>().Publish();
            // GetContainer gives the underlying Unity container; disposing it disposes the
            // singleton watcher.
            container.GetContainer().Dispose();

            // Expected order: the exit entry, the argument resolved inside the handler, then the
            // disposal entry. A disposal before the publish would change the first entry.
            Assert.Equal(new[] { "exit", "-pcmode", "disposed" }, watcher.Seen);
        }
    }

    /// <summary>
    /// The container of the Kiosk program's start (002) with the modules of its catalog. Beside
    /// the logging tests: the program's logger configures log4net.
    /// </summary>
    [Collection("File logger")]
    public class Part002KioskStartTests
    {
        /// <summary>
        /// The registrations of App.RegisterRequiredTypes and App.RegisterTypes whose types load
        /// without WPF, in the start's order, then those of the modules of the catalog.
        /// </summary>
        private static UnityContainerExtension StartContainer(string[] args)
        {
            // Each call builds a new container, so tests never share singletons or storage.
            var registry = new UnityContainerExtension(new UnityContainer());
            // PrismApplication.RegisterRequiredTypes, as far as it loads here.
            registry.RegisterSingleton<IEventAggregator, EventAggregator>();

            // The registry is registered as its own IContainerProvider, so services that ask for
            // the provider get this same container.
            registry.RegisterInstance<IContainerProvider>(registry);
            // A null instance is registered for IDatabaseProvider, and resolving it returns null,
            // as the test asserts.
            registry.RegisterInstance<IDatabaseProvider>(null);
            // The printout settings are backed by the Common module's default settings object.
            registry.RegisterInstance<IPrintoutSettingsService>(new PrintoutSettingsService(ObdeVex.Modules.Common.Properties.Settings.Default));
            registry.RegisterInstance(new Version(1, 2, 3, 4));
            // Empty saved culture, as on a first start, and no save callback.
            registry.RegisterInstance<ILocalizationService>(new LocalizationService(typeof(I18n), "", null));
            // The program's is "Bralera Ltd\\Obdevex BEEP\\" in the user's application data.
            registry.RegisterInstance(new DiskStorageProvider(Path.Combine(Path.GetTempPath(), "kiosk-start-" + Guid.NewGuid().ToString("N"))));
            registry.RegisterInstance(typeof(ILogger), new Logger("File"));
            // The caller's arguments become the application arguments that services read.
            registry.RegisterInstance<IApplicationArgumentsService>(new ApplicationArgumentsService(args));
            registry.RegisterInstance(new FocusOnEditableNotifier());

            // The Common module registers first, then the Kiosk module, the same order as the
            // catalog.
            new CommonPrismModule().RegisterTypes(registry);
            new ObdeVex.Modules.Kiosk.KioskPrismModule().RegisterTypes(registry);
            return registry;
        }

        /// <summary>
        /// What the start resolves (the shell's view model aside: it reads the screen's height),
        /// the services of both modules and the view models of the settings pages that load
        /// without WPF; the rest are WPF-typed and followed in the code.
        /// </summary>
        [Fact]
        public void EveryServiceTheStartAndTheModulesResolveIsRegistered()
        {
            // "-pcmode" is the argument the modules see when they read the application arguments.
            IContainerProvider container = StartContainer(new[] { "-pcmode" });

            Assert.Null(container.Resolve<IDatabaseProvider>());
            // The Kiosk module must contribute its reset-to-default watcher to the permanent
            // service definitions.
            Assert.Contains(container.Resolve<PermanentServiceDefinition[]>(),
                definition => definition.ServiceType == typeof(ObdeVex.Modules.Kiosk.Services.ResetToDefaultDefinitionRequestWatcher));
            foreach (Type service in new[]
            {
                typeof(IPrintoutSettingsService), typeof(ILocalizationService), typeof(ILogger),
                typeof(PresentedTestService), typeof(StorageService), typeof(ObdeVex.Modules.Common.Model.StagingTestBuilder),
                typeof(NotificationService), typeof(IIOService), typeof(ObdeVex.Modules.Common.Commands.SidebarCommands),
                typeof(ApplicationUpdaterService), typeof(ObdeVex.Common.TestRunner.Runner),
                typeof(PrintPreviewBlockOnRedrawService), typeof(IGeneralSettingsService),
                typeof(ObdeVex.AutoTestTools.Services.Abstract.IAutoTestTaskDelayer), typeof(ObdeVex.Model.TestDataParser.AmpliTestLoader),
                typeof(RefreshSessionListRequestService),
                typeof(ObdeVex.Modules.Kiosk.Services.Abstract.IAppSettingsService),
                typeof(ObdeVex.Modules.Kiosk.Configuration.CustomConfigurationManager),
                typeof(ObdeVex.Modules.Kiosk.Services.GeneralSettingsService),
                typeof(ObdeVex.Modules.Common.ViewModels.AboutSettingsViewModel),
                typeof(ObdeVex.Modules.Common.ViewModels.PdfSettingsViewModel),
                typeof(ObdeVex.Modules.Common.ViewModels.PrintoutSettingsViewModel),
                typeof(ObdeVex.Modules.Common.ViewModels.ExitButtonDialogHostViewModel),
                typeof(ObdeVex.Modules.Common.ViewModels.AutoTestSettingsViewModel),
                typeof(ObdeVex.Modules.Kiosk.ViewModels.EmailContentsSettingsViewModel),
                typeof(ObdeVex.Modules.Kiosk.ViewModels.OtherPdfSettingsViewModel),
                typeof(ObdeVex.Modules.Kiosk.ViewModels.Settings.HelpExtendedSettingsViewModel),
                typeof(ObdeVex.Modules.Kiosk.ViewModels.Settings.PinInSettingsViewModel),
                typeof(ObdeVex.Modules.Kiosk.ViewModels.Settings.CustomResetTimeSettingsViewModel),
                typeof(ObdeVex.Modules.Kiosk.ViewModels.Settings.MailboxSettingsViewModel),
            })
            {
                // Unity throws when a type or one of its dependencies cannot be built, so a
                // missing registration fails the test there, before the null check.
                Assert.NotNull(container.Resolve(service));
            }
        }
    }
}
