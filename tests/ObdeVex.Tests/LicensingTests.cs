using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ActivationServer;
using Bralera.Common.Licensing;
using Bralera.Common.Licensing.Activation;
using Bralera.Common.Licensing.Model;
using Bralera.Common.Licensing.Providers;
using Bralera.Modules.Licensing.Providers;
using Bralera.Modules.Licensing.Services;
using Xunit;

namespace ObdeVex.Tests
{
    /// <summary>
    /// Licensing (parts 032, 018, 024). The component licence check stays in force: its stand-in
    /// refuses every licence, so these tests run behind a refused check.
    /// </summary>
    public class LicensingTests
    {
        private const string TwentyCharacterKey = "ABCD1EFGH2IJKL3MNOP4";

        [Fact]
        public void BasicLicenseTurnsOnBekesyNihlAndPhlOnly()
        {
            LicenseInformation license = new ObdeVexBasicLicenseProvider().LicenseInfo;

            Assert.True(license.IsValid);
            Assert.Equal(new[] { FeatureNames.Bekesy, FeatureNames.NIHL, FeatureNames.PHL },
                license.GetAllActiveFeatures().Select(feature => feature.Name).OrderBy(name => name));
            Assert.True(license.IsFeatureActive(FeatureNames.NIHL, out Feature nihl));
            Assert.Equal(FeatureNames.NIHL, nihl.Name);
            Assert.False(license.IsFeatureActive(FeatureNames.Cority, out Feature cority));
            Assert.Null(cority);
            Assert.False(license.IsFeatureActive("bekesy", out _));
            Assert.Equal("Basic", license.GetLicenseInfo(LicenseInformationProperties.ProductKey));
        }

        [Fact]
        public void DebugLicenseReportsEveryFeatureActiveWithCorityDated()
        {
            var license = new MockedLicenseInfo();

            Assert.True(license.IsFeatureActive("Anything", out _));
            Assert.Equal(new DateTime(2022, 12, 31), license.GetFeatureByName(FeatureNames.Cority).ExpirationDate);
            Assert.Equal("DEBUG", license.GetLicenseInfo(LicenseInformationProperties.ProductKey));
        }

        [Fact]
        public void ComponentLicenceCheckRefusesTheActivationTypes()
        {
            Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(ActivationURLs)));

            var exception = Assert.Throws<TypeInitializationException>(() => ActivateLicenseMessages.SupportContactMessage);
            Assert.IsType<LicenseException>(exception.InnerException);
        }

        [Fact]
        public async Task ActivationAgainstTheRefusingServerGivesAnInvalidLicenceAndTheRefusalMessage()
        {
            using (var server = new RefusingActivationServer())
            {
                var activator = new LicenseActivator { ServerUrl = server.Url };

                LicenseInformation license = await activator.ActivateLicenseAsync(TwentyCharacterKey,
                    new LicenseProgramDataPathProvider().GetFullPath(), Guid.NewGuid());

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
            LicenseInformation license = await new LicenseActivator { ServerUrl = "http://127.0.0.1:9" }
                .ActivateLicenseAsync("ABCD1", null, Guid.Empty);

            Assert.False(license.IsValid);
            // The length message lives in the refused messages type, so the refusal is what the user reads.
            Assert.Contains(typeof(ActivateLicenseMessages).FullName, license.Message);
        }

        [Fact]
        public void ReminderSettingsAreWrittenOnlyWhenAValueChanges()
        {
            // Settings and the service's constructor are internal: the module builds them.
            Type settingsType = typeof(SettingsService).Assembly.GetType("Bralera.Modules.Licensing.Properties.Settings");
            var settings = (ApplicationSettingsBase)Activator.CreateInstance(settingsType);
            var service = (SettingsService)Activator.CreateInstance(typeof(SettingsService),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { settings }, null);
            var written = new List<string>();
            settings.SettingChanging += (sender, e) => written.Add(e.SettingName + "=" + e.NewValue);

            service.IsLicenseReminderEnabled = true;
            service.IsLicenseReminderEnabled = false;
            service.ShowDontDisplayReminderCheckBox = false;
            service.ShowDontDisplayReminderCheckBox = true;

            Assert.Equal(new[] { "IsLicenseReminderEnabled=False", "ShowDontDisplayReminderCheckBox=True" }, written);
            Assert.False((bool)settings["IsLicenseReminderEnabled"]);
        }
    }
}
