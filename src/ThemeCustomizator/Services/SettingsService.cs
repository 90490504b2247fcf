/*
 * Exposes six theme colours as strings held in the application's Properties.Settings, passing
 * every read and write straight through to that object. Setters change only the in-memory value,
 * and nothing is persisted until Save is called. The module builds one instance and registers it
 * in the container, so the view model and the colour service share the same settings object and
 * see each other's writes.
 */
namespace ThemeCustomizator.Services
{
    public class SettingsService
    {
        private Properties.Settings settings;

        public string BodyColor
        {
            get
            {
                return settings.BodyColor;
            }
            set
            {
                settings.BodyColor = value;
            }
        }

        public string PaperColor
        {
            get
            {
                return settings.PaperColor;
            }
            set
            {
                settings.PaperColor = value;
            }
        }

        public string PrimaryColor
        {
            get
            {
                return settings.PrimaryColor;
            }
            set
            {
                settings.PrimaryColor = value;
            }
        }

        public string PrimaryTextColor
        {
            get
            {
                return settings.PrimaryTextColor;
            }
            set
            {
                settings.PrimaryTextColor = value;
            }
        }

        public string SecondaryColor
        {
            get
            {
                return settings.SecondaryColor;
            }
            set
            {
                settings.SecondaryColor = value;
            }
        }

        public string SecondaryTextColor
        {
            get
            {
                return settings.SecondaryTextColor;
            }
            set
            {
                settings.SecondaryTextColor = value;
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly, such as the module, can construct it.
        /// </summary>
        internal SettingsService(Properties.Settings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Persists every current value, including any set through the properties since the last
        /// save.
        /// </summary>
        public void Save()
        {
            settings.Save();
        }
    }
}
