using System;
using System.Globalization;

namespace ObdeVex.Modules.Common.Tools
{
    /// <summary>
    /// Reads the size of the program's window and the scale of its content from the program
    /// arguments: <c>-size=WIDTHxHEIGHT</c> (device-independent pixels) and, optionally,
    /// <c>-scale=FACTOR</c> or <c>-scale=XFACTORxYFACTOR</c> (1 is no scaling; "." is the decimal
    /// point). For example <c>-size=1280x720 -scale=0.5</c>.
    /// </summary>
    public class ScreenAdjustmentArgumentsInterpreter
    {
        public const string SizeArgument = "-size=";
        public const string ScaleArgument = "-scale=";

        private double scaleFactorX = 1;
        private double scaleFactorY = 1;

        public double AppScreenWidth { get; private set; }

        public double AppScreenHeight { get; private set; }

        public double GetScaleFactorX()
        {
            return scaleFactorX;
        }

        public double GetScaleFactorY()
        {
            return scaleFactorY;
        }

        /// <summary>
        /// True when the arguments give a size (and a scale, if one is given) of positive numbers;
        /// the values are then read. Otherwise nothing is changed.
        /// </summary>
        public bool TryInterpreteArguments(string[] args)
        {
            string size = null;
            string scale = null;
            foreach (string argument in args ?? new string[0])
            {
                if (argument.StartsWith(SizeArgument, StringComparison.OrdinalIgnoreCase))
                {
                    size = argument.Substring(SizeArgument.Length);
                }
                else if (argument.StartsWith(ScaleArgument, StringComparison.OrdinalIgnoreCase))
                {
                    scale = argument.Substring(ScaleArgument.Length);
                }
            }

            if (size == null || !TryParsePair(size, false, out double width, out double height))
            {
                return false;
            }
            double scaleX = 1;
            double scaleY = 1;
            if (scale != null && !TryParsePair(scale, true, out scaleX, out scaleY))
            {
                return false;
            }

            AppScreenWidth = width;
            AppScreenHeight = height;
            scaleFactorX = scaleX;
            scaleFactorY = scaleY;
            return true;
        }

        /// <summary>
        /// "AxB" gives A and B; a single number, where allowed, gives itself twice.
        /// </summary>
        private static bool TryParsePair(string text, bool singleAllowed, out double first, out double second)
        {
            string[] parts = text.Split('x', 'X');
            first = second = 0;
            if (parts.Length == 1 && singleAllowed)
            {
                return TryParsePositive(parts[0], out first) && TryParsePositive(parts[0], out second);
            }
            return parts.Length == 2 && TryParsePositive(parts[0], out first) && TryParsePositive(parts[1], out second);
        }

        private static bool TryParsePositive(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                && value > 0 && !double.IsInfinity(value);
        }
    }
}
