/*
 * Builds a Material Design theme from an IThemeColorsService and applies it to the running
 * application through PaletteHelper.
 */
using MaterialDesignColors;
using MaterialDesignThemes.Wpf;
using System.Windows.Media;
using ThemeCustomizator.Services;

namespace ThemeCustomizator.Tools
{
    public class Customizator
    {
        private IThemeColorsService colorsService;

        public Customizator(IThemeColorsService colorsService)
        {
            this.colorsService = colorsService;
        }

        public void ApplyColors()
        {
            // Starts from the current theme, so anything not set below keeps its existing value.
            var paletteHelper = new PaletteHelper();
            var theme = paletteHelper.GetTheme();

            // These calls fill the light, mid and dark pairs from one colour; the text colours
            // come afterwards so those computed backgrounds are kept and only the foregrounds are
            // replaced.
            theme.SetPrimaryColor(colorsService.GetPrimaryColor());
            theme.SetSecondaryColor(colorsService.GetSecondaryColor());

            Color secondaryTextColor = colorsService.GetSecondaryTextColor();
            Color primaryTextColor = colorsService.GetPrimaryTextColor();

            // Each pair keeps its background and takes the chosen text colour, so all three shades
            // of an accent share one text colour.
            theme.PrimaryLight = new ColorPair(theme.PrimaryLight.Color, primaryTextColor);
            theme.PrimaryMid = new ColorPair(theme.PrimaryMid.Color, primaryTextColor);
            theme.PrimaryDark = new ColorPair(theme.PrimaryDark.Color, primaryTextColor);
            theme.SecondaryLight = new ColorPair(theme.SecondaryLight.Color, secondaryTextColor);
            theme.SecondaryMid = new ColorPair(theme.SecondaryMid.Color, secondaryTextColor);
            theme.SecondaryDark = new ColorPair(theme.SecondaryDark.Color, secondaryTextColor);

            theme.Paper = colorsService.GetPaperColor();
            theme.Body = colorsService.GetBodyColor();
            // Nothing changes on screen until this call writes the edited theme back.
            paletteHelper.SetTheme(theme);
        }
    }
}
