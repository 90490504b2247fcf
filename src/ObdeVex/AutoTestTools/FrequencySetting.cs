/*
 * Describes one test frequency, whether it is presented and whether a pass level applies, and
 * supplies the default list of frequencies.
 */
namespace ObdeVex.AutoTestTools
{
    /// <summary>
    /// A struct, so an element read into a local is a copy and changing the local leaves the array
    /// untouched; assign through the array index instead.
    /// </summary>
    public struct FrequencySetting
    {
        public short Frequency { get; set; }

        public bool IsPresented { get; set; }

        /// <summary>
        /// Left at 0 in every default setting, since none assigns it.
        /// </summary>
        public short PassLevel { get; set; }

        public bool IsPassLevelEnabled { get; set; }

        /// <summary>
        /// Builds a new array on each call, so callers can change it without affecting later calls.
        /// It holds 11 frequencies from 125 to 8000 in ascending order. Only 1000 is presented by
        /// default, and no pass level is enabled.
        /// </summary>
        public static FrequencySetting[] GetDefaultSettings()
        {
            var settings = new FrequencySetting[]
                           {
                               new FrequencySetting()
                               {
                                   Frequency = 125,
                                   IsPassLevelEnabled = false
                               },
                               new FrequencySetting()
                               {
                                   Frequency = 250,
                                   IsPassLevelEnabled = false
                               },
                               new FrequencySetting()
                               {
                                   Frequency = 500,
                                   IsPassLevelEnabled = false
                               },
                               new FrequencySetting()
                               {
                                   Frequency = 750,
                                   IsPassLevelEnabled = false
                               },
                               new FrequencySetting()
                               {
                                   Frequency = 1000,
                                   IsPresented = true,
                                   IsPassLevelEnabled = false
                               },
                               new FrequencySetting()
                               {
                                   Frequency = 1500,
                                   IsPassLevelEnabled = false
                               },
                               new FrequencySetting()
                               {
                                   Frequency = 2000,
                                   IsPassLevelEnabled = false
                               },
                               new FrequencySetting()
                               {
                                   Frequency = 3000,
                                   IsPassLevelEnabled = false
                               },
                               new FrequencySetting()
                               {
                                   Frequency = 4000,
                                   IsPassLevelEnabled = false
                               },
                               new FrequencySetting()
                               {
                                   Frequency = 6000,
                                   IsPassLevelEnabled = false
                               },
                               new FrequencySetting()
                               {
                                   Frequency = 8000,
                                   IsPassLevelEnabled = false
                               }
                           };

            return settings;
        }
    }
}
