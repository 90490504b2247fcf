using System.Collections.Generic;
using TeslaIntegration.Interfaces;

namespace TeslaIntegration.Connection
{
    /// <summary>
    ///     Helper class for obtaining headphones frequency-level ranges.
    /// </summary>
    public static class HeadphonesRangeProvider
    {
        /// <summary>
        ///     Gets the range for given device channel.
        /// </summary>
        /// <param name="deviceChannel">The device channel.</param>
        public static Dictionary<uint, double> GetRange(IDeviceChannel deviceChannel)
        {
            // Maps frequency to maximum level. Frequencies are cast to uint; a duplicate frequency
            // makes Add throw.
            var rawResult = deviceChannel.GetMax();
            var result = new Dictionary<uint, double>();
            foreach (var tone in rawResult)
                result.Add((uint) tone.Frequency, tone.Level);
            return result;
        }
    }
}
