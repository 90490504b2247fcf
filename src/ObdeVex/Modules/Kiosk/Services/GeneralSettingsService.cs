/*
 * Wraps the shared Settings object for the default definition name, reset and save, and announces
 * each save through SettingsChanged.
 */
namespace ObdeVex.Modules.Kiosk.Services
{
    using ObdeVex.Modules.Kiosk.Properties;
    using System;

    public class GeneralSettingsService
    {
        private Settings settings;

        internal GeneralSettingsService(Settings settings)
        {
            this.settings = settings;
        }

        public event EventHandler SettingsChanged;

        public string DefaultDefinition
        {
            get
            {
                return this.settings.DefaultDefinition;
            }
        }

        public void Reset()
        {
            this.settings.Reset();
        }

        public void Save()
        {
            this.settings.Save();
            // Raised only after Save returns, never after Reset, so listeners see persisted
            // values; a Reset needs a Save to notify them.
            this.SettingsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
