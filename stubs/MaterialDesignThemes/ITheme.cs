// Stand-in for MaterialDesignThemes.Wpf's theme (the library is not served here), written from its callers.
using System.Windows.Media;
using MaterialDesignColors;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// The colours of the application's Material Design theme.
    /// </summary>
    public interface ITheme
    {
        ColorPair PrimaryLight { get; set; }
        ColorPair PrimaryMid { get; set; }
        ColorPair PrimaryDark { get; set; }
        ColorPair SecondaryLight { get; set; }
        ColorPair SecondaryMid { get; set; }
        ColorPair SecondaryDark { get; set; }
        Color Paper { get; set; }
        Color Body { get; set; }
    }

    /// <summary>
    /// A theme held in memory until <see cref="PaletteHelper.SetTheme"/> applies it.
    /// </summary>
    internal class Theme : ITheme
    {
        public ColorPair PrimaryLight { get; set; }
        public ColorPair PrimaryMid { get; set; }
        public ColorPair PrimaryDark { get; set; }
        public ColorPair SecondaryLight { get; set; }
        public ColorPair SecondaryMid { get; set; }
        public ColorPair SecondaryDark { get; set; }
        public Color Paper { get; set; }
        public Color Body { get; set; }
    }

    /// <summary>
    /// Sets a theme's main colours with their light and dark shades.
    /// </summary>
    public static class ThemeExtensions
    {
        /// <summary>
        /// The colour becomes the mid shade; the light shade is a quarter of the way to white and
        /// the dark one a quarter of the way to black. Each gets black or white text, whichever
        /// reads better on it.
        /// </summary>
        public static void SetPrimaryColor(this ITheme theme, Color color)
        {
            theme.PrimaryLight = Pair(Blend(color, Colors.White));
            theme.PrimaryMid = Pair(color);
            theme.PrimaryDark = Pair(Blend(color, Colors.Black));
        }

        /// <summary>
        /// As <see cref="SetPrimaryColor"/>, for the secondary (accent) colour.
        /// </summary>
        public static void SetSecondaryColor(this ITheme theme, Color color)
        {
            theme.SecondaryLight = Pair(Blend(color, Colors.White));
            theme.SecondaryMid = Pair(color);
            theme.SecondaryDark = Pair(Blend(color, Colors.Black));
        }

        private static Color Blend(Color color, Color towards)
        {
            return Color.FromArgb(color.A,
                (byte)(color.R + (towards.R - color.R) / 4),
                (byte)(color.G + (towards.G - color.G) / 4),
                (byte)(color.B + (towards.B - color.B) / 4));
        }

        private static ColorPair Pair(Color color)
        {
            // Relative luminance with the usual sRGB weights; above half, dark text reads better.
            double luminance = (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255;
            return new ColorPair(color, luminance > 0.5 ? Colors.Black : Colors.White);
        }
    }
}
