/*
 * Adapts SettingsService to IThemeColorsService by parsing each stored string into a WPF Color
 * with ColorConverter. Each getter reads the settings at call time, so a value written through the
 * shared SettingsService is seen by the next call without rebuilding this object.
 */
using System.Windows.Media;

namespace ThemeCustomizator.Services
{
    public class SettingsThemeColorService : IThemeColorsService
    {
        private SettingsService settingsService;

        public SettingsThemeColorService(SettingsService settingsService)
        {
            this.settingsService = settingsService;
        }

        public Color GetBodyColor()
        {
            // A string such as "#FF0000" or "Red" parses to opaque red; the cast is needed because
            // the converter returns object.
            return (Color)ColorConverter.ConvertFromString(settingsService.BodyColor);
        }

        public Color GetPaperColor()
        {
            return (Color)ColorConverter.ConvertFromString(settingsService.PaperColor);
        }

        public Color GetPrimaryColor()
        {
            return (Color)ColorConverter.ConvertFromString(settingsService.PrimaryColor);
        }

        public Color GetPrimaryTextColor()
        {
            return (Color)ColorConverter.ConvertFromString(settingsService.PrimaryTextColor);
        }

        public Color GetSecondaryColor()
        {
            return (Color)ColorConverter.ConvertFromString(settingsService.SecondaryColor);
        }

        public Color GetSecondaryTextColor()
        {
            return (Color)ColorConverter.ConvertFromString(settingsService.SecondaryTextColor);
        }
    }
}
