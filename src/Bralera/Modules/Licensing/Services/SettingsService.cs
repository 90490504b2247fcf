/*
 * Keeps both flags in fields so reads never touch the store. Each setter compares first, so
 * assigning the current value causes no write and no Save. Reads always come from the fields, not
 * from Settings.
 */
using Bralera.Modules.Licensing.Properties;
using System;

namespace Bralera.Modules.Licensing.Services
{
    /// <summary>
    /// Mirrors two flags to Settings and writes and saves them only when a value really changes.
    /// </summary>
    public class SettingsService
    {
        private bool isLicenseReminderEnabled;

        private Settings settings;

        /// <summary>
        /// Not seeded from Settings in the constructor, so it starts false whatever is stored.
        /// Setting it to false first therefore writes nothing.
        /// </summary>
        private bool showDontDisplayReminderCheckBox;

        internal SettingsService(Settings settings)
        {
            // A null store throws here, so no instance exists without one.
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            isLicenseReminderEnabled = settings.IsLicenseReminderEnabled;
        }

        public bool IsLicenseReminderEnabled
        {
            get
            {
                return isLicenseReminderEnabled;
            }
            set
            {
                if (isLicenseReminderEnabled != value)
                {
                    // The field changes before the write, so the getter shows the new value even
                    // if Save throws.
                    isLicenseReminderEnabled = value;
                    if (settings != null)
                    {
                        settings.IsLicenseReminderEnabled = value;
                        settings.Save();
                    }
                }
            }
        }

        public bool ShowDontDisplayReminderCheckBox
        {
            get
            {
                return showDontDisplayReminderCheckBox;
            }
            set
            {
                if (showDontDisplayReminderCheckBox != value)
                {
                    showDontDisplayReminderCheckBox = value;
                    if (settings != null)
                    {
                        settings.ShowDontDisplayReminderCheckBox = value;
                        settings.Save();
                    }
                }
            }
        }
    }
}
