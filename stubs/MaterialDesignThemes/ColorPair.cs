// Stand-in for MaterialDesignColors' ColorPair (the library is not served here), written from its callers.
using System.Windows.Media;

namespace MaterialDesignColors
{
    /// <summary>
    /// A background colour and the colour of text drawn on it.
    /// </summary>
    public struct ColorPair
    {
        public ColorPair(Color color, Color foreground)
        {
            Color = color;
            ForegroundColor = foreground;
        }

        /// <summary>
        /// The background colour.
        /// </summary>
        public Color Color { get; }

        /// <summary>
        /// The text colour on <see cref="Color"/>.
        /// </summary>
        public Color ForegroundColor { get; }
    }
}
