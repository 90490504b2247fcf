using ObdeVex.AutoTestTools.Services;
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Modules.Kiosk.Services;
using System.Collections.Generic;
using System.Linq;

namespace ObdeVex.Modules.Kiosk.Tools
{
    /// <summary>
    /// Writes the list-valued settings (test frequencies, additional mail receivers) as child
    /// elements of the preset settings element, one grandchild per entry, and reads the receivers
    /// back.
    /// </summary>
    public static class NestedSettingsDescryptorHelper
    {
        /// <summary>
        /// Replaces the frequencies child (or adds it) with one entry per frequency setting of the
        /// service, in its order.
        /// </summary>
        public static void SetFrequencies(IAutoTestSettingService settingsService, SlideElement target)
        {
            var frequencies = ReplaceChild(target, PresetSettingsNames.AutoTestFrequencies);
            foreach (var frequencySetting in settingsService.Frequencies ?? new AutoTestTools.FrequencySetting[0])
            {
                var entry = new SlideElement();
                entry.SetPropertyValue(PresetSettingsNames.FrequencySettingFrequency, frequencySetting.Frequency);
                entry.SetPropertyValue(PresetSettingsNames.FrequencySettingIsPassLevelEnabled, frequencySetting.IsPassLevelEnabled);
                entry.SetPropertyValue(PresetSettingsNames.FrequencySettingIsPresented, frequencySetting.IsPresented);
                entry.SetPropertyValue(PresetSettingsNames.FrequencySettingPassLevel, frequencySetting.PassLevel);
                frequencies.Children.Add(entry);
            }
        }

        /// <summary>
        /// Replaces the additional receivers child (or adds it) with one entry per address.
        /// </summary>
        public static void SetAdditionalReceivers(IMailboxSettingsService settingsService, SlideElement target)
        {
            var receivers = ReplaceChild(target, PresetSettingsNames.AdditionalReceivers);
            foreach (var receiver in settingsService.AdditionalReceivers ?? new string[0])
            {
                var entry = new SlideElement { SlideType = PresetSettingsNames.AdditionalReceiver.ToString() };
                entry.SetPropertyValue(PresetSettingsNames.AdditionalReceiver, receiver);
                receivers.Children.Add(entry);
            }
        }

        /// <summary>
        /// The addresses SetAdditionalReceivers wrote, in order; null when the descriptor has no
        /// receivers child.
        /// </summary>
        public static string[] GetAdditionalReceivers(this ApplicationDescryptor applicationDescryptor)
        {
            var receivers = applicationDescryptor.PresetSettingsDescryptor?.Children
                .FirstOrDefault(child => child.SlideType == PresetSettingsNames.AdditionalReceivers.ToString());
            if (receivers == null)
            {
                return null;
            }

            var addresses = new List<string>();
            foreach (var entry in receivers.Children)
            {
                if (entry.TryGetPropertyValue(PresetSettingsNames.AdditionalReceiver, out string address))
                {
                    addresses.Add(address);
                }
            }

            return addresses.ToArray();
        }

        private static SlideElement ReplaceChild(SlideElement target, PresetSettingsNames slideType)
        {
            target.Children.RemoveAll(child => child.SlideType == slideType.ToString());
            var child = new SlideElement { SlideType = slideType.ToString() };
            target.Children.Add(child);
            return child;
        }
    }
}
