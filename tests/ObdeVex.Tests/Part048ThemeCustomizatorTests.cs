using System;
using System.Configuration;
using System.Reflection;
using ThemeCustomizator.Services;
using Xunit;

namespace ObdeVex.Tests
{
    // Not beside the licensing tests: both settings classes live in the one user.config file,
    // which this test writes.
    [Collection("User settings")]
    public class Part048ThemeCustomizatorTests
    {
        /// <summary>Settings and the service's constructor are internal: the module builds them.</summary>
        private static ApplicationSettingsBase NewSettings()
        {
            Type settingsType = typeof(SettingsService).Assembly.GetType("ThemeCustomizator.Properties.Settings");
            return (ApplicationSettingsBase)Activator.CreateInstance(settingsType);
        }

        [Fact]
        public void ColoursSavedThroughTheSettingsServiceAreWhatTheNextStartReads()
        {
            ApplicationSettingsBase settings = NewSettings();
            var service = (SettingsService)Activator.CreateInstance(typeof(SettingsService),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { settings }, null);
            try
            {
                // Before any save the suite's own colours are in force.
                Assert.Equal("#FF877EB7", service.PrimaryColor);

                service.PrimaryColor = "#FF112233";
                service.SecondaryTextColor = "Yellow";
                service.Save();

                ApplicationSettingsBase nextStart = NewSettings();
                Assert.Equal("#FF112233", nextStart["PrimaryColor"]);
                Assert.Equal("Yellow", nextStart["SecondaryTextColor"]);
            }
            finally
            {
                settings.Reset();
            }
        }
    }
}
