/*
 * Gives typed access to the stored settings: tokens and the token expiry, the API URL, the date
 * format, examiner choices and the license reminder flag. Each getter calls GetSetting, and each
 * save calls SetSetting, so every access reopens the configuration file and never caches a value.
 * Values are stored as strings, so booleans and the expiry are parsed on read. The token and URL
 * sections are encrypted after each save, while the data and license sections stay in plain text.
 */
using CorityAPI.Integration.Module.Configuration;
using System;
using ObdeVex.Common.Tools;

namespace CorityAPI.Integration.Module.Configuration
{
    public class CorityConfigurationService
    {
        private readonly ICustomConfigurationManager configurationManager;

        public CorityConfigurationService(ICustomConfigurationManager configurationManager)
        {
            this.configurationManager = configurationManager;
        }

        /// <summary>
        /// Returns an empty string when no token has been stored.
        /// </summary>
        public string AccessToken => configurationManager.GetSetting(CorityConfigurationSectionsStrings.TokenSection,
                                                CorityConfigurationSectionsStrings.AccessTokenFieldName);

        public string ApiToken => configurationManager.GetSetting(CorityConfigurationSectionsStrings.TokenSection,
                                                                       CorityConfigurationSectionsStrings.APITokenFieldName);

        public string ApiUrl => configurationManager.GetSetting(CorityConfigurationSectionsStrings.URLSection,
                                                CorityConfigurationSectionsStrings.URLApiFieldName);

        public string DateFormat => configurationManager.GetSetting(CorityConfigurationSectionsStrings.DataSection, CorityConfigurationSectionsStrings.DateFormat);

        /// <summary>
        /// An empty or unparseable value leaves the out variable at DateTime.MinValue, so a missing
        /// expiry reads as long past. Parsing uses the current culture, matching SaveAccessToken's
        /// ToString, so a value written under one culture may not parse under another.
        /// </summary>
        public DateTime ExpiryDateTime
        {
            get
            {
                DateTime.TryParse(configurationManager.GetSetting(CorityConfigurationSectionsStrings.TokenSection,
                    CorityConfigurationSectionsStrings.ExpiredDateTimeFieldName), out var configurationDateTime);

                return configurationDateTime;
            }
        }

        /// <summary>
        /// bool.TryParse accepts "True" or "False" in any case. Anything else, including an empty
        /// string, gives false.
        /// </summary>
        public bool RememberLastUsedExaminer
        {
            get
            {
                bool.TryParse(configurationManager.GetSetting(CorityConfigurationSectionsStrings.DataSection, CorityConfigurationSectionsStrings.RememberLastUsedExaminer),
                    out bool remember);

                return remember;
            }
        }

        public string SelectedExaminerId => configurationManager.GetSetting(CorityConfigurationSectionsStrings.DataSection,
                                                                            CorityConfigurationSectionsStrings.SelectedExaminerIDFieldName);

        /// <summary>
        /// Unlike RememberLastUsedExaminer, a missing or unparseable value defaults to true, so the
        /// reminder shows until it is explicitly saved as false.
        /// </summary>
        public bool ShowLicenseReminderWindow
        {
            get
            {
                if (bool.TryParse(configurationManager.GetSetting(CorityConfigurationSectionsStrings.LicenseSection,
                    CorityConfigurationSectionsStrings.ShowLicenseReminderField), out bool isLicenceEnabled))
                {
                    return isLicenceEnabled;
                }

                return true;
            }
        }

        /// <summary>
        /// Both values are written first and the section is protected last. Encrypt only saves
        /// again when the section is already protected.
        /// </summary>
        public void SaveAccessToken(string accessToken, DateTime expiryDateTime)
        {
            configurationManager.SetSetting(CorityConfigurationSectionsStrings.TokenSection,
                         CorityConfigurationSectionsStrings.AccessTokenFieldName, accessToken);

            configurationManager.SetSetting(CorityConfigurationSectionsStrings.TokenSection,
                         CorityConfigurationSectionsStrings.ExpiredDateTimeFieldName, expiryDateTime.ToString());

            configurationManager.Encrypt(CorityConfigurationSectionsStrings.TokenSection);
        }

        public void SaveAPIToken(string apiToken)
        {
            configurationManager.SetSetting(CorityConfigurationSectionsStrings.TokenSection,
                                     CorityConfigurationSectionsStrings.APITokenFieldName, apiToken);

            // Encrypting here also covers the access token and expiry, because they share this
            // section.
            configurationManager.Encrypt(CorityConfigurationSectionsStrings.TokenSection);
        }

        public void SaveDateFormat(string dateFormat)
        {
            // The data section is never encrypted, so this value stays readable in the file.
            configurationManager.SetSetting(CorityConfigurationSectionsStrings.DataSection, CorityConfigurationSectionsStrings.DateFormat, dateFormat);
        }

        public void SaveExaminerId(string id)
        {
            configurationManager.SetSetting(CorityConfigurationSectionsStrings.DataSection,
                                            CorityConfigurationSectionsStrings.SelectedExaminerIDFieldName, id);
        }

        public void SaveLicenseReminder(bool isLicenseReminderEnabled)
        {
            configurationManager.SetSetting(CorityConfigurationSectionsStrings.LicenseSection,
                                     CorityConfigurationSectionsStrings.ShowLicenseReminderField, isLicenseReminderEnabled.ToString());
        }

        /// <summary>
        /// The string is stored as given, so only text that bool.TryParse accepts later reads as
        /// true.
        /// </summary>
        public void SaveRememberLastUsedExaminerSetting(string remember)
        {
            configurationManager.SetSetting(CorityConfigurationSectionsStrings.DataSection, CorityConfigurationSectionsStrings.RememberLastUsedExaminer, remember);
        }

        public void SaveUrlApi(string urlApi)
        {
            configurationManager.SetSetting(CorityConfigurationSectionsStrings.URLSection,
                                     CorityConfigurationSectionsStrings.URLApiFieldName, urlApi);

            // URLSection is encrypted in the same way as the token section.
            configurationManager.Encrypt(CorityConfigurationSectionsStrings.URLSection);
        }
    }
}
