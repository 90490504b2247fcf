using System.Windows.Media;
using ObdeVex.Modules.Common.Enums;

namespace ObdeVex.Kiosk.Model
{
    public static class ColorsDescryptorExtensions
    {
        /// <summary>
        /// The <c>out</c> form of <see cref="ColorsDescryptor.TryGetColor"/>: on a miss the colour
        /// is default (transparent black).
        /// </summary>
        public static bool TryGetColor(this ColorsDescryptor colorsDescryptor, ColorsNames colorName, out Color color)
        {
            color = default(Color);
            return colorsDescryptor.TryGetColor(colorName, ref color);
        }
    }
}
