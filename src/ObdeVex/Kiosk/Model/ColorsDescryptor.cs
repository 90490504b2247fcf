/*
 * Stores colors under the string form of a ColorsNames member, so the enum member and its name
 * address the same entry. SetColor overwrites an existing entry or adds a new one.
 */
using System.Collections.Generic;
using System.Windows.Media;
using ObdeVex.Modules.Common.Enums;

namespace ObdeVex.Kiosk.Model
{
    public class ColorsDescryptor
    {
        public Dictionary<string, Color> ColorsDictionary { get; set; } =
            new Dictionary<string, Color>();

        public void SetColor(ColorsNames colorName, Color value)
        {
            if (ColorsDictionary.ContainsKey(colorName.ToString()))
                ColorsDictionary[colorName.ToString()] = value;
            else
                ColorsDictionary.Add(colorName.ToString(), value);
        }

        /// <summary>
        /// Uses ref rather than out: on a miss the caller's current value is left as the fallback
        /// and false is returned.
        /// </summary>
        public bool TryGetColor(ColorsNames colorName, ref Color color)
        {
            if (ColorsDictionary.ContainsKey(colorName.ToString()))
            {
                color = ColorsDictionary[colorName.ToString()];
                return true;
            }

            return false;
        }
    }
}
