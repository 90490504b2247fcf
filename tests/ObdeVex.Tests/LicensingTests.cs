/*
 * Checks licensing: the basic and debug licences, activation through LicenseActivator, the guard
 * that decides whether the app may run, the expiry dialog and reminder, the settings page, and the
 * stored reminder choices. Because the component check fails, every activation is turned down
 * before a request is sent, so the tests check what that refusal leads to. Internal types
 * (Settings, SettingsService's constructor, the expiry view model) are built through reflection.
 * Dispose resets the stored settings, so every test starts from the default reminder values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using ActivationServer;
using Bralera.Common.Licensing;
using Bralera.Common.Licensing.Activation;
using Bralera.Common.Licensing.Model;
using Bralera.Common.Licensing.Providers;
using Bralera.Common.Licensing.Services;
using Bralera.Modules.Licensing.Providers;
using Bralera.Common.Logging;
using Bralera.Modules.Licensing.Logic;
using Bralera.Modules.Licensing.Services;
using Bralera.Modules.Licensing.ViewModels;
using Microsoft.Extensions.Logging;
using Notification.Wpf;
using ObdeVex.Common.Tools.WPF.Toasts;
using ObdeVex.I18nResources.Properties;
using Prism.Services.Dialogs;
using Xunit;
using ILogger = Bralera.Common.Logging.ILogger;
using LicenseProvider = Bralera.Common.Licensing.Providers.LicenseProvider;

namespace ObdeVex.Tests
{
    /// <summary>
    /// Licensing (parts 032, 018, 024). The component licence check stays in force: its stand-in
    /// refuses every licence, so these tests run behind a refused check.
    /// </summary>
    // Not beside the theme test: both settings classes live in the one user.config file.
    [Collection("User settings")]
    public class LicensingTests : IDisposable
    {
        /// <summary>
        /// Long enough to pass the key-length check, so activation gets as far as building the
        /// request; the five-character key used further down is turned away earlier.
        /// </summary>
        private const string TwentyCharacterKey = "ABCD1EFGH2IJKL3MNOP4";

        /// <summary>The saved reminder choices go back to their defaults after each test.</summary>
        public void Dispose()
        {
            // A new service wraps new Settings over the same stored values, so Reset here clears
            // whatever any test saved.
            NewSettingsService(out ApplicationSettingsBase settings);
            settings.Reset();
        }

        /// <summary>A licence holding the features a test gives it.</summary>
        private class GivenFeaturesLicense : LicenseInformation
        {
            private readonly HashSet<Feature> features;

            public GivenFeaturesLicense(params Feature[] features)
            {
                // Copying into a set keeps exactly the features given, with duplicates merged.
                this.features = new HashSet<Feature>(features);
            }

            /// <summary>
            /// Only the feature list is overridden; every other member comes from the base licence.
            /// </summary>
            public override HashSet<Feature> GetAllActiveFeatures() => features;
        }

        /// <summary>Keeps the title, type and message of each toast instead of opening a window.</summary>
        private class RecordingNotificationManager : NotificationManager
        {
            public readonly List<string> Shown = new List<string>();
            public readonly List<string> Messages = new List<string>();

            public override void Show(string title, string message, NotificationType type, string areaName,
                TimeSpan? expirationTime, Action onClick, Action onClose, Action leftButton, string leftButtonText,
                Action rightButton, string rightButtonText, NotificationTextTrimType trim, uint rowsCountWhenTrim,
                bool closeOnClick)
            {
                // Stores one title/type string per toast, for example the expiry title followed by
                // Warning, so a test can compare a whole list.
                Shown.Add(title + "/" + type);
                Messages.Add(message);
            }
        }

        [Fact]
        public void BasicLicenseTurnsOnBekesyNihlAndPhlOnly()
        {
            // The basic licence is valid without activation.
            LicenseInformation license = new ObdeVexBasicLicenseProvider().LicenseInfo;

            Assert.True(license.IsValid);
            Assert.Equal(new[] { FeatureNames.Bekesy, FeatureNames.NIHL, FeatureNames.PHL },
                license.GetAllActiveFeatures().Select(feature => feature.Name).OrderBy(name => name));
            Assert.True(license.IsFeatureActive(FeatureNames.NIHL, out Feature nihl));
            Assert.Equal(FeatureNames.NIHL, nihl.Name);
            Assert.False(license.IsFeatureActive(FeatureNames.Cority, out Feature cority));
            Assert.Null(cority);
            // Feature names are matched by case: a lower-case bekesy is not found.
            Assert.False(license.IsFeatureActive("bekesy", out _));
            Assert.Equal("Basic", license.GetLicenseInfo(LicenseInformationProperties.ProductKey));
        }

        [Fact]
        public void DebugLicenseReportsEveryFeatureActiveWithCorityDated()
        {
            var license = new MockedLicenseInfo();

            // The debug licence answers true for any name, even one that no feature has, while
            // still giving Cority a fixed expiry.
            Assert.True(license.IsFeatureActive("Anything", out _));
            Assert.Equal(new DateTime(2022, 12, 31), license.GetFeatureByName(FeatureNames.Cority).ExpirationDate);
            Assert.Equal("DEBUG", license.GetLicenseInfo(LicenseInformationProperties.ProductKey));
        }

        [Fact]
        public void ComponentLicenceCheckRefusesTheActivationTypes()
        {
            // Validate throws for ActivationURLs. Reading a static member of the messages type
            // fails inside its type initializer, so the LicenseException arrives wrapped in
            // TypeInitializationException.
            Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(ActivationURLs)));

            var exception = Assert.Throws<TypeInitializationException>(() => ActivateLicenseMessages.SupportContactMessage);
            Assert.IsType<LicenseException>(exception.InnerException);
        }

        [Fact]
        public async Task ActivationAgainstTheRefusingServerGivesAnInvalidLicenceAndTheRefusalMessage()
        {
            using (var server = new RefusingActivationServer())
            {
                // ServerUrl points at the local server, so any request that got out would be
                // counted.
                var activator = new LicenseActivator { ServerUrl = server.Url };

                LicenseInformation license = await activator.ActivateLicenseAsync(TwentyCharacterKey,
                    new LicenseProgramDataPathProvider().GetFullPath(), Guid.NewGuid());

                // The refusal comes back as an invalid licence object rather than an exception,
                // with no features on, and its Message names the refused type.
                Assert.False(license.IsValid);
                Assert.False(license.IsFeatureActive(FeatureNames.Bekesy, out _));
                // The request type is refused its component licence, so the key never leaves the machine.
                Assert.Contains(typeof(LicenseActivationProperties).FullName, license.Message);
                Assert.Equal(0, server.RequestCount);
            }
        }

        [Fact]
        public async Task ShortProductKeyIsRefusedBeforeAnyRequestIsBuilt()
        {
            // Loopback port 9: with a five-character key no request is built, so nothing is ever
            // sent there.
            LicenseInformation license = await new LicenseActivator { ServerUrl = "http://127.0.0.1:9" }
                .ActivateLicenseAsync("ABCD1", null, Guid.Empty);

            Assert.False(license.IsValid);
            // The length message lives in the refused messages type, so the refusal is what the user reads.
            Assert.Contains(typeof(ActivateLicenseMessages).FullName, license.Message);
        }

        /// <summary>Settings and the service's constructor are internal: the module builds them.</summary>
        private static SettingsService NewSettingsService(out ApplicationSettingsBase settings)
        {
            // The type is looked up by its full name because it is internal; a wrong name makes
            // GetType return null and CreateInstance throw.
            Type settingsType = typeof(SettingsService).Assembly.GetType("Bralera.Modules.Licensing.Properties.Settings");
            settings = (ApplicationSettingsBase)Activator.CreateInstance(settingsType);
            // Calls the non-public constructor that takes the settings object; the same object is
            // handed back through out so that tests can read and reset it.
            return (SettingsService)Activator.CreateInstance(typeof(SettingsService),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { settings }, null);
        }

        private class RecordingDialogService : IDialogService
        {
            public readonly List<string> Shown = new List<string>();

            /// <summary>
            /// Records each dialog name instead of opening a window.
            /// </summary>
            public void ShowDialog(string name) => Shown.Add(name);
        }

        [Fact]
        public async Task GuardAsksForActivationAndStaysUnlicensedWithARefusedLicence()
        {
            var provider = new LicenseProvider();
            // Activation is turned down, so the provider holds an invalid licence; the guard must
            // then ask for activation exactly once and report the app as unlicensed.
            provider.LicenseInfo = await new LicenseActivator().ActivateLicenseAsync(TwentyCharacterKey, null, Guid.Empty);
            var dialogs = new RecordingDialogService();
            var guard = new FeatureBasedLicensedAppGuard(provider, new LoggerFactory(), NewSettingsService(out _), dialogs,
                new AppFeatureNameService(FeatureNames.Bekesy));

            Assert.False(guard.RunGuardAndGetIsLicensed());
            Assert.Equal(new[] { "LicenseActivationView" }, dialogs.Shown);
        }

        [Fact]
        public void GuardLetsABasicLicenceFeatureRunWithoutTheExpiryDialog()
        {
            var provider = new LicenseProvider { LicenseInfo = new ObdeVexBasicLicenseProvider().LicenseInfo };
            SettingsService settingsService = NewSettingsService(out _);
            // Reminders are switched on, yet no dialog appears: a feature from the basic licence
            // does not lead to the expiry dialog.
            settingsService.IsLicenseReminderEnabled = true;
            var dialogs = new RecordingDialogService();
            var guard = new FeatureBasedLicensedAppGuard(provider, new LoggerFactory(), settingsService, dialogs,
                new AppFeatureNameService(FeatureNames.NIHL));

            Assert.True(guard.RunGuardAndGetIsLicensed());
            Assert.Empty(dialogs.Shown);
        }

        [Fact]
        public void ExpiryDialogFindsTheLicenceNotExtendedWhenReactivationIsRefusedAndCanTurnRemindersOff()
        {
            // A single feature that ends in ten days, inside the reminder window.
            var provider = new LicenseProvider { LicenseInfo = new GivenFeaturesLicense(new Feature(FeatureNames.Bekesy, DateTime.Today.AddDays(10))) };
            SettingsService settingsService = NewSettingsService(out _);
            // The view model is internal: Prism builds it for its dialog view.
            object dialog = Activator.CreateInstance(typeof(SettingsService).Assembly.GetType("Bralera.Modules.Licensing.ViewModels.LicenseExpirationViewModel"),
                provider, settingsService, new LicenseActivator(), new ProductGuidProvider(), new LicenseProgramDataPathProvider(),
                new AppFeatureNameService(FeatureNames.Bekesy));
            // Reads a public property by name, because the view model's type is only known at run
            // time.
            Func<string, object> read = name => dialog.GetType().GetProperty(name).GetValue(dialog);

            ((ICommand)read("CheckLicenseCommand")).Execute(null);
            // Ticking DoNotDisplayReminder writes through to the settings service and turns
            // reminders off.
            dialog.GetType().GetProperty("DoNotDisplayReminder").SetValue(dialog, true);

            Assert.Equal(DateTime.Today.AddDays(10), read("ExpiringDate"));
            Assert.Equal("License has not been extended", read("ErrorStatusMessage"));
            Assert.Null(read("ValidStatusMessage"));
            Assert.False(settingsService.IsLicenseReminderEnabled);
        }

        [Fact]
        public void ReminderSettingsAreWrittenOnlyWhenAValueChanges()
        {
            var service = NewSettingsService(out ApplicationSettingsBase settings);
            var written = new List<string>();
            // SettingChanging fires only when a value actually reaches the settings object, so the
            // list shows which assignments were passed on.
            settings.SettingChanging += (sender, e) => written.Add(e.SettingName + "=" + e.NewValue);

            // After the reset, IsLicenseReminderEnabled starts true, so true writes nothing and
            // false writes once; ShowDontDisplayReminderCheckBox starts false, so false is skipped
            // and true is written.
            service.IsLicenseReminderEnabled = true;
            service.IsLicenseReminderEnabled = false;
            service.ShowDontDisplayReminderCheckBox = false;
            service.ShowDontDisplayReminderCheckBox = true;

            Assert.Equal(new[] { "IsLicenseReminderEnabled=False", "ShowDontDisplayReminderCheckBox=True" }, written);
            Assert.False((bool)settings["IsLicenseReminderEnabled"]);
        }

        [Fact]
        public void ReminderChoicesAreWhatTheNextStartReads()
        {
            SettingsService service = NewSettingsService(out _);

            service.IsLicenseReminderEnabled = false;
            service.ShowDontDisplayReminderCheckBox = true;

            // A second service over new Settings reads what the first one stored, which shows the
            // values were saved and not just held in memory.
            Assert.False(NewSettingsService(out ApplicationSettingsBase nextStart).IsLicenseReminderEnabled);
            Assert.True((bool)nextStart["ShowDontDisplayReminderCheckBox"]);
        }

        [Fact]
        public void ExpiryCheckerRemindsOnlyAboutFeaturesStillOnButEndingWithinAMonth()
        {
            var manager = new RecordingNotificationManager();
            var reminder = new LicenseFeatureExpirationReminder(new NotificationManagerWrapper(manager));
            // soon has Bekesy ending in ten days and Cority with no end date; notSoon has NIHL
            // ending in forty days and PHL that ended yesterday.
            var soon = new LicenseProvider { LicenseInfo = new GivenFeaturesLicense(
                new Feature(FeatureNames.Bekesy, DateTime.Today.AddDays(10)), new Feature(FeatureNames.Cority)) };
            var notSoon = new LicenseProvider { LicenseInfo = new GivenFeaturesLicense(
                new Feature(FeatureNames.NIHL, DateTime.Today.AddDays(40)), new Feature(FeatureNames.PHL, DateTime.Today.AddDays(-1))) };

            // Each checker runs once and is disposed before the next; both share one manager, so
            // their toasts add up in one list.
            using (var checker = new LicenseFeatureExpirationChecker(soon, new NotificationManagerWrapper(manager), null, reminder))
            {
                checker.Run();
            }
            using (var checker = new LicenseFeatureExpirationChecker(notSoon, new NotificationManagerWrapper(manager), null, reminder))
            {
                checker.Run();
            }

            // Across both runs there is one warning, for the ten-day feature only: forty days is
            // past the month, a feature that has already ended is no longer on, and the feature
            // with no date gives no toast.
            Assert.Equal(new[] { Resources.License_Expiration + "/" + NotificationType.Warning }, manager.Shown);
        }

        private class RecordingLogger : ILogger
        {
            public readonly List<string> Lines = new List<string>();

            public string GetFirstLogFilePath() => null;

            public string[] GetLogFilePaths() => new string[0];

            public void Log(LogType type, string message) => Lines.Add(type + ": " + message);

            /// <summary>
            /// The message is formatted first, so Lines holds the final text.
            /// </summary>
            public void Logformat(LogType type, string message, params object[] args) => Log(type, string.Format(message, args));
        }

        [Fact]
        public void SettingsPageShowsTheBasicLicenceAndKeepsItWhenActivationIsRefused()
        {
            var manager = new RecordingNotificationManager();
            var logger = new RecordingLogger();
            var provider = new ObdeVexBasicLicenseProvider();
            LicenseInformation basic = provider.LicenseInfo;
            // The full version 2.3.1.4567 is passed so that the page's three-part Version can be
            // checked.
            var page = new LicenseActivationSettingsViewModel(new LicenseActivator(), provider, new Version(2, 3, 1, 4567),
                new NotificationManagerWrapper(manager), new LicenseProgramDataPathProvider(), new ProductGuidProvider(), logger);

            page.SerialKey = TwentyCharacterKey;
            // Activation is turned down: the page keeps the basic licence, shows the not-valid
            // toast, logs one line naming the refused type and then clears ActivationInProgress.
            page.ActivateCommand.Execute(null);

            Assert.Equal("Basic", page.License);
            // The features are joined with a slash in the basic licence's order.
            Assert.Equal("Bekesy/NIHL/PHL", page.Features);
            // Only major, minor and build are shown; the revision 4567 is dropped.
            Assert.Equal("2.3.1", page.Version);
            // The provider still holds the same licence object, so the failed activation did not
            // replace it.
            Assert.Same(basic, provider.LicenseInfo);
            Assert.Equal(new[] { Resources.License_not_valid }, manager.Messages);
            Assert.Contains(typeof(LicenseActivationProperties).FullName, Assert.Single(logger.Lines));
            Assert.False(page.ActivationInProgress);
        }
    }
}
