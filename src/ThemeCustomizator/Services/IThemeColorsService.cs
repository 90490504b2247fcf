/*
 * Six colour getters, one per theme role, which Customizator reads to build and apply the Material
 * Design theme.
 */
using System.Windows.Media;

namespace ThemeCustomizator.Services
{
    public interface IThemeColorsService
    {
        Color GetBodyColor();
        Color GetPaperColor();
        Color GetPrimaryColor();
        Color GetPrimaryTextColor();
        Color GetSecondaryColor();
        Color GetSecondaryTextColor();
    }
}
