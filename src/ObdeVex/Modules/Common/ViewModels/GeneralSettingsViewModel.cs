/*
 * Backs the general settings page, which holds the printout, comments and updater sub-view-models
 * and a UI language picker. Choosing a culture only updates SelectedCulture and a warning message.
 * The service's culture is set only when SettingsSaveEvent arrives, and that handler then
 * unsubscribes itself, so this instance applies a choice at most once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObdeVex.Common.Services;
using ObdeVex.I18nResources.Properties;
using ObdeVex.Modules.Common.Events;
using Prism.Events;
using Prism.Mvvm;

namespace ObdeVex.Modules.Common.ViewModels
{
    public class GeneralSettingsViewModel : BindableBase
    {
        private IEventAggregator eventAggregator;
        private ILocalizationService localizationService;
        private string message;
        private CultureInfo selectedCulture;
        private string title;

        public GeneralSettingsViewModel(ILocalizationService localizationService, IEventAggregator eventAggregator,
            Version assemblyVersion, PrintoutSettingsViewModel printoutSettingsViewModel,
            CommentsSettingsViewModel commentsSettingsViewModel,
            UpdaterSettingsViewModel updaterSettingsViewModel)
        {
            this.Title = ObdeVex.I18nResources.Properties.Resources.General;

            this.PrintoutSettingsVM = printoutSettingsViewModel;
            this.CommentsSettingsVM = commentsSettingsViewModel;
            this.UpdaterSettingsVM = updaterSettingsViewModel;

            this.localizationService = localizationService;
            this.eventAggregator = eventAggregator;

            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<SettingsSaveEvent>().Subscribe(this.SaveSettings);
            }

            // Cultures with an empty Name are dropped, which removes the invariant culture from
            // the choices.
            List<CultureInfo> cultures =
                localizationService?.AvailableLocalizations.Where(ci => !string.IsNullOrEmpty(ci.Name)).ToList();
            // With an empty list, AvailableCultures stays null rather than empty.
            if (cultures.Any())
            {
                // Sorting by English name ignoring case puts "French (France)" before "german
                // (Germany)", whatever language each entry is shown in.
                cultures.Sort((c1, c2) =>
                    string.Compare(c1.EnglishName, c2.EnglishName, StringComparison.OrdinalIgnoreCase));
                this.AvailableCultures = cultures;
            }

            // Assigned to the field, not the property, so the startup value sets no warning
            // message.
            this.selectedCulture = localizationService.GetCurrentCultureInfo();
        }

        /// <summary>
        /// Leaves every dependency and sub-view-model null, so SaveSettings cannot run on an
        /// instance built this way.
        /// </summary>
        protected GeneralSettingsViewModel()
        {
        }

        public IEnumerable<CultureInfo> AvailableCultures { get; }
        public CommentsSettingsViewModel CommentsSettingsVM { get; }
        public string Message
        {
            get => this.message;
            set => this.SetProperty(ref this.message, value);
        }

        public PrintoutSettingsViewModel PrintoutSettingsVM { get; }

        public CultureInfo SelectedCulture
        {
            get => this.selectedCulture;
            set
            {
                // SetProperty returns true only when the value actually changes, so picking the
                // current culture again leaves Message as it is.
                if (this.SetProperty(ref this.selectedCulture, value))
                {
                    // The lookup uses the chosen culture, so the warning is shown in the language
                    // being switched to, with fallback to neutral resources.
                    this.Message = ObdeVex.I18nResources.Properties.Resources.ResourceManager.GetString("Language_change_warning", value);
                }
            }
        }

        public string Title
        {
            get => this.title;
            set => this.SetProperty(ref this.title, value);
        }

        public UpdaterSettingsViewModel UpdaterSettingsVM { get; }

        private void SaveSettings()
        {
            this.localizationService.SetCurrentCultureInfo(this.SelectedCulture);
            // After the first save, later saves no longer reach this instance, so a new choice
            // made afterwards is never applied.
            this.eventAggregator.GetEvent<SettingsSaveEvent>().Unsubscribe(this.SaveSettings);
        }
    }
}
