// Stand-in for MaterialDesignThemes.Wpf's PaletteHelper (the library is not served here), written from its callers.
// The theme lives in the application's resources as brushes under the names the program's views look up
// (MaterialDesignBody, MaterialDesignPaper, PrimaryHueMidBrush, SecondaryAccentBrush, ...).
using System.Windows;
using System.Windows.Media;
using MaterialDesignColors;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Reads and writes the application's Material Design theme.
    /// </summary>
    public class PaletteHelper
    {
        /// <summary>
        /// The theme now in the application's resources; colours not set there yet are white
        /// paper, black body and text, and transparent hues.
        /// </summary>
        public ITheme GetTheme()
        {
            ResourceDictionary resources = Application.Current?.Resources;
            return new Theme
            {
                PrimaryLight = ReadPair(resources, "PrimaryHueLight"),
                PrimaryMid = ReadPair(resources, "PrimaryHueMid"),
                PrimaryDark = ReadPair(resources, "PrimaryHueDark"),
                SecondaryLight = ReadPair(resources, "SecondaryHueLight"),
                SecondaryMid = ReadPair(resources, "SecondaryHueMid"),
                SecondaryDark = ReadPair(resources, "SecondaryHueDark"),
                Paper = ReadColor(resources, "MaterialDesignPaper", Colors.White),
                Body = ReadColor(resources, "MaterialDesignBody", Colors.Black)
            };
        }

        /// <summary>
        /// Writes the theme's colours into the application's resources as new brushes, so views
        /// that use them as dynamic resources change at once.
        /// </summary>
        public void SetTheme(ITheme theme)
        {
            ResourceDictionary resources = Application.Current.Resources;
            WritePair(resources, "PrimaryHueLight", theme.PrimaryLight);
            WritePair(resources, "PrimaryHueMid", theme.PrimaryMid);
            WritePair(resources, "PrimaryHueDark", theme.PrimaryDark);
            WritePair(resources, "SecondaryHueLight", theme.SecondaryLight);
            WritePair(resources, "SecondaryHueMid", theme.SecondaryMid);
            WritePair(resources, "SecondaryHueDark", theme.SecondaryDark);
            // The accent is the secondary mid shade.
            WritePair(resources, "SecondaryAccent", theme.SecondaryMid);
            resources["MaterialDesignPaper"] = new SolidColorBrush(theme.Paper);
            resources["MaterialDesignBody"] = new SolidColorBrush(theme.Body);
        }

        private static ColorPair ReadPair(ResourceDictionary resources, string name)
        {
            return new ColorPair(ReadColor(resources, name + "Brush", Colors.Transparent),
                ReadColor(resources, name + "ForegroundBrush", Colors.Black));
        }

        private static Color ReadColor(ResourceDictionary resources, string key, Color missing)
        {
            return resources?[key] is SolidColorBrush brush ? brush.Color : missing;
        }

        private static void WritePair(ResourceDictionary resources, string name, ColorPair pair)
        {
            resources[name + "Brush"] = new SolidColorBrush(pair.Color);
            resources[name + "ForegroundBrush"] = new SolidColorBrush(pair.ForegroundColor);
        }
    }
}
