/*
 * Fixed theme with hard-coded colours: black body, white paper and white text on both accents,
 * whose two colours are fully opaque ARGB values. It implements the same interface as the
 * settings-backed service, so Customizator can apply it instead.
 */
using System.Windows.Media;
using ThemeCustomizator.Services;

namespace ThemeCustomizator.ThemeDefinitions
{
    public class ObdeVexTheme : IThemeColorsService
    {
        public Color GetBodyColor()
        {
            return Colors.Black;
        }

        public Color GetPaperColor()
        {
            return Colors.White;
        }

        public Color GetPrimaryColor()
        {
            return Color.FromArgb(255, 135, 126, 183);
        }

        public Color GetPrimaryTextColor()
        {
            return Colors.White;
        }

        public Color GetSecondaryColor()
        {
            return Color.FromArgb(255, 225, 162, 28);
        }

        public Color GetSecondaryTextColor()
        {
            return Colors.White;
        }
    }
}
