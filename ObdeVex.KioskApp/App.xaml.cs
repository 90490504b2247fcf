/*
 * Boots the kiosk as a Prism application on Unity and lets only one process run at a time through
 * a named mutex. Main builds the App with the command-line arguments. Those arguments are kept and
 * later handed to MainWindow and to ApplicationArgumentsService. OnStartup installs the focus
 * handlers, unless -pcmode is passed, and sets the key hook before base.OnStartup starts Prism's
 * own setup. That setup brings in the registration overrides, the module catalog, the shell and
 * OnInitialized. The focus handlers feed the same FocusOnEditableNotifier instance that the
 * container hands out, and the exit handler removes the key hook and disposes the container.
 */
using Obdevex.Common;
using Obdevex.Common.Popup;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Services;
using ObdeVex.Modules.Common;
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Common.Properties;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Common.ViewModels;
using ObdeVex.Modules.Common.Views;
using ObdeVex.Modules.Kiosk;
using ObdeVex.Modules.Kiosk.Views.Settings;
using Bralera.Common.Logging;
using Bralera.Common.Services;
using Bralera.Common.Tools.Prism.PermanentService;
using MahApps.Metro.Controls.Dialogs;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Prism.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Unity;

namespace ObdeVex.KioskApp
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Command-line arguments from Main. They are passed to MainWindow in CreateShell and to
        /// ApplicationArgumentsService in RegisterTypes, and OnStartup checks them for -pcmode.
        /// </summary>
        private string[] args;

        /// <summary>
        /// A named system-wide mutex, owned by the first process that creates it. Main's zero-wait
        /// check on it lets a second instance end without starting.
        /// </summary>
        private static readonly Mutex mutex = new Mutex(true, "{DB32D26C-621C-4A97-970C-4368B3E94D4C}");
        /// <summary>
        /// Set in RegisterTypes. The unhandled-exception handler writes through it, so the field is
        /// null until registration has run.
        /// </summary>
        private ILogger logger;
        /// <summary>
        /// One notifier shared by the focus handlers here and, through the container, by anything
        /// that injects it, such as MainWindowViewModel.
        /// </summary>
        private FocusOnEditableNotifier editableFocusNotifier = new FocusOnEditableNotifier();

        public App(string[] args)
        {
            // Closing the main window ends the application even if other windows are still open.
            Current.ShutdownMode = ShutdownMode.OnMainWindowClose;

            // Both Exit and SessionEnding lead to AppExitHandler.
            Current.Exit += Current_Exit;
            Current.SessionEnding += Current_SessionEnding;
            this.args = args;
        }

        // https://stackoverflow.com/questions/187605/how-can-i-prevent-will-multiple-instances-of-my-net-application
        [STAThread]
        public static void Main(string[] args)
        {
            // With a zero timeout, this returns false at once if another process holds the mutex,
            // and Main returns without showing anything.
            if (mutex.WaitOne(TimeSpan.Zero, true))
            {
                App app = null;

                // A failure while building the App or loading its XAML is shown in a message box.
                // The app then stays null and Run is skipped.
                try
                {
                    app = new App(args);
                    app.InitializeComponent();
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }

                app?.Run();
            }
        }

        protected override IModuleCatalog CreateModuleCatalog()
        {
            // The cast holds because Prism's default catalog is a ModuleCatalog. The common module
            // is added ahead of the kiosk module.
            var catalog = (ModuleCatalog)base.CreateModuleCatalog();
            catalog.AddModule(typeof(CommonPrismModule));
            catalog.AddModule(typeof(KioskPrismModule));

            return catalog;
        }

        protected override Window CreateShell()
        {
            // The tuple supplies the stored arguments for MainWindow's string[] constructor
            // parameter, and the container resolves everything else.
            return Container.Resolve<MainWindow>((typeof(string[]), args));
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // Three settings views go into ContentSettingsRegion and the exit-button host goes
            // into SettingsDialogAdditionalRegion. Each view is created when its region appears.
            var regionManager = this.Container.Resolve<IRegionManager>();
            regionManager.RegisterViewWithRegion("ContentSettingsRegion", typeof(AboutSettingsView));
            regionManager.RegisterViewWithRegion("ContentSettingsRegion", typeof(PdfSettingsView));
            regionManager.RegisterViewWithRegion("ContentSettingsRegion", typeof(HelpExtendedSettingsView));
            regionManager.RegisterViewWithRegion("SettingsDialogAdditionalRegion", typeof(ExitButtonDialogHostView));


            // Resolved only so the resolver gets created. The returned object is not kept.
            this.Container.Resolve<PermanentServicesResolver>();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // This is an exact match on -pcmode, and with it no focus handlers are installed, so
            // the notifier never fires from here. The key hook below is set in either case.
            if (!args.Any(a => a.Equals("-pcmode")))
            {
                // Class handlers catch keyboard focus on every PasswordBox and TextBox in the app
                // without touching each view.
                EventManager.RegisterClassHandler(
                    typeof(PasswordBox),
                    UIElement.GotKeyboardFocusEvent,
                    new RoutedEventHandler(GotFocus)
                    );
                EventManager.RegisterClassHandler(
                    typeof(TextBox),
                    UIElement.GotKeyboardFocusEvent,
                    new RoutedEventHandler(GotFocus)
                    );

                EventManager.RegisterClassHandler(
                    typeof(PasswordBox),
                    UIElement.LostKeyboardFocusEvent,
                    new RoutedEventHandler(LostFocus)
                    );
                EventManager.RegisterClassHandler(
                    typeof(TextBox),
                    UIElement.LostKeyboardFocusEvent,
                    new RoutedEventHandler(LostFocus)
                    );
            }
            SetKeysHooker();

            // Prism's setup runs from here, after the focus handlers and the key hook are in
            // place.
            base.OnStartup(e);
        }

        protected override void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            // Makes the container itself injectable. IDatabaseProvider is registered as a null
            // instance, so anything that injects it receives null.
            containerRegistry.RegisterInstance(this.Container);
            containerRegistry.RegisterInstance<IDatabaseProvider>(null);

            base.RegisterRequiredTypes(containerRegistry);
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            /* Any of our applications should be able to inject a print tool service */
            containerRegistry.RegisterInstance<IPrintoutSettingsService>(new PrintoutSettingsService(Settings.Default));
            // Lets any class inject System.Version to read the executing assembly's version.
            containerRegistry.RegisterInstance(Assembly.GetExecutingAssembly().GetName().Version);

            #region Localization
            // Starts with the saved SelectedCulture. The callback stores each new culture and
            // saves the settings at once, so the choice survives a restart.
            LocalizationService service = new LocalizationService(typeof(I18nResources.Properties.Resources), ObdeVex.KioskApp.Properties.Settings.Default.SelectedCulture, (value) => { ObdeVex.KioskApp.Properties.Settings.Default.SelectedCulture = value; ObdeVex.KioskApp.Properties.Settings.Default.Save(); });

            // The settings dialog view is mapped to its view model before the controller is
            // registered.
            PopupController controller = new PopupController(this.Container);
            controller.Register<SettingsDialogView, SettingsDialogViewModel>();

            containerRegistry.RegisterInstance<ILocalizationService>(service);
            containerRegistry.RegisterInstance<DiskStorageProvider>(new DiskStorageProvider("Bralera Ltd\\Obdevex BEEP\\"));
            containerRegistry.RegisterInstance<IPopupController>(controller);

            #endregion

            logger = new Logger("File");
            containerRegistry.RegisterInstance(typeof(ILogger), logger);
            // Wraps the same arguments kept in this.args.
            var callingArgs = new ApplicationArgumentsService(args);
            containerRegistry.RegisterInstance<IApplicationArgumentsService>(callingArgs);
            containerRegistry.RegisterInstance(editableFocusNotifier);
        }

        /// <summary>
        /// Adds the Windows keys, both Control keys, Escape, F1 to F12 and Tab to KeyHooker's
        /// ignore list and only then installs the hook with SetHook. It runs from OnStartup in
        /// every mode, and KeyHooker.Unhook in AppExitHandler undoes it.
        /// </summary>
        private static void SetKeysHooker()
        {
            // ignore Win key
            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.LWin);
            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.RWin);

            // ignore ctrl key
            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.LControlKey);
            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.RControlKey);

            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.Escape);

            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.F1);
            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.F2);
            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.F3);
            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.F4);
            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.F5);
            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.F6);
            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.F7);
            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.F8);
            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.F9);
            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.F10);
            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.F11);
            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.F12);

            KeyHooker.AddKeyToIgnore(System.Windows.Forms.Keys.Tab);

            KeyHooker.SetHook();
        }

        /// <summary>
        /// Builds the message from the exception text, falls back to the event arguments, or uses
        /// the argument type's name when e is null, then logs it as an error. It relies on logger,
        /// which RegisterTypes assigns.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            string message = String.Empty;
            if (e != null)
            {
                message = e.Exception != null ? e.Exception.ToString() : e.ToString();
            }
            else
            {
                message = typeof(System.Windows.Threading.DispatcherUnhandledExceptionEventArgs).ToString();
            }
            logger.Log(LogType.Error, message);
        }

        private void AppExitHandler()
        {
            // A logoff raises SessionEnding and then Exit: the cleanup runs on the first of them
            // only, as the container is disposed after it.
            Current.Exit -= Current_Exit;
            Current.SessionEnding -= Current_SessionEnding;

            // The hook is removed before any service is torn down.
            KeyHooker.Unhook();

            // Subscribers receive OnAppExitBeforeDisposing while the container is still usable.
            // Disposing the container afterwards releases the registered services.
            this.Container.Resolve<IEventAggregator>().GetEvent<OnAppExitBeforeDisposing>().Publish(); //! app self triggered exit
            //! need to discople all services before shutting down.
            this.Container.GetContainer().Dispose();
        }

        private void ClearFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Input.Keyboard.ClearFocus();
        }

        private void Current_Exit(object sender, ExitEventArgs e)
        {
            AppExitHandler();
        }

        private void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            AppExitHandler();
        }

        /// <summary>
        /// Focuses the control, splits the TextFieldsToCollapseApp setting on '|' and signals true
        /// only for a listed control name. For example, with "SearchBox|PinBox" a TextBox named
        /// PinBox raises true, while one named NameBox raises nothing. The setting is read again on
        /// every focus event.
        /// </summary>
        private void GotFocus(object sender, RoutedEventArgs e)
        {
            ((Control)sender).Focus();
            List<string> controlsToCollapseMainWindow = new List<string>(ObdeVex.KioskApp.Properties.Settings.Default.TextFieldsToCollapseApp.Split('|'));
            if (sender is Control && controlsToCollapseMainWindow.Contains(((Control)sender).Name))
            {
                editableFocusNotifier.NotifyFocusOnEditableChanged(true);
            }
        }

        /// <summary>
        /// Signals false whenever any TextBox or PasswordBox loses focus, whether or not its name
        /// is listed.
        /// </summary>
        private void LostFocus(object sender, RoutedEventArgs e)
        {
            editableFocusNotifier.NotifyFocusOnEditableChanged(false);
        }
    }
}
