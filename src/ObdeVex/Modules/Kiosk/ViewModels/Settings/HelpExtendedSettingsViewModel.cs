/*
 * Backs the help page of the settings: the app version, a license text, a command that opens the
 * manual, a change-PIN dialog, and a UI language picker. The chosen culture is not applied when
 * picked. Picking one only sets a warning message; the culture goes to the localization service
 * when the settings save event fires. The PIN dialog subscribes to the dialog close event when
 * opened, and OnClosePinDialog removes that subscription and hides the dialog.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels.Settings
{
    using System.Collections.Generic;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Mvvm;
    using System.Globalization;
    using System.Windows.Input;

    using System.Linq;
    using ObdeVex.Modules.Common.Tools;
    using ObdeVex.Common.Services;
    using ObdeVex.Modules.Common.Events;
    using ObdeVex.Modules.Kiosk.Views.Dialog;
    using System;

    public class HelpExtendedSettingsViewModel : BindableBase
    {
        private object dialogContent;
        private IEventAggregator eventAggregator;
        private bool isDialogOpen;
        private string license;
        private readonly ILocalizationService localizationService;
        private string message;
        private ICommand openManual;
        private ICommand runChangePinDialog;
        private CultureInfo selectedCulture;
        private string systemId;
        private string title;
        private string version;

        public HelpExtendedSettingsViewModel(ILocalizationService localizationService, IEventAggregator eventAggregator, Version assemblyVersion)
        {
            this.Title = I18nResources.Properties.Resources.Help;

            this.OpenManual = new DelegateCommand(() =>
            {
                Utils.OpenManual();
            });

            this.RunChangePinDialog = new DelegateCommand(() =>
            {
                this.IsDialogOpen = true;
                this.DialogContent = new ChangeSettingsPinDialogView();
                // The eventAggregator field is only assigned when a non-null aggregator is passed,
                // so this command needs one. OnClosePinDialog undoes this subscription.
                this.eventAggregator.GetEvent<CloseMaterialDesignDialog>().Subscribe(this.OnClosePinDialog);
            });

            this.localizationService = localizationService;
            if (eventAggregator != null)
            {
                this.eventAggregator = eventAggregator;
                this.eventAggregator.GetEvent<SettingsSaveEvent>().Subscribe(this.SaveSettings);
                this.eventAggregator.GetEvent<SettingsClosingEvent>().Subscribe(this.SettingsClosing);
            }

            // License has not been set yet at this point, so the check always passes and the
            // placeholder is shown.
            if (string.IsNullOrEmpty(this.License))
            {
                this.License = "...";
            }

            this.Version = string.Format("{0}.{1}", assemblyVersion.Major, assemblyVersion.Minor);

            IEnumerable<string> notAvailableLanguages = new[]
            {
                "cs-cz",
                "he"
            };

            // Cultures with an empty name (the invariant culture) are dropped, as are the listed
            // names. Names are lowercased before the comparison, so "cs-CZ" is excluded too.
            var cultures = localizationService.AvailableLocalizations.Where(ci => !string.IsNullOrEmpty(ci.Name) && !notAvailableLanguages.Any(x => x == ci.Name.ToLower())).ToList();
            // When nothing remains, AvailableCultures stays null rather than becoming an empty
            // list.
            if (cultures.Any())
            {
                // The list is sorted by English name, ignoring case, so its order does not depend
                // on the current UI language.
                cultures.Sort((c1, c2) => string.Compare(c1.EnglishName, c2.EnglishName, StringComparison.OrdinalIgnoreCase));
                this.AvailableCultures = cultures;
            }

            // The field is set directly so that the setter's language-change warning is not
            // produced at startup.
            this.selectedCulture = localizationService.GetCurrentCultureInfo();
        }

        /// <summary>
        /// This constructor leaves every member unset, including AvailableCultures, the commands
        /// and the version.
        /// </summary>
        internal HelpExtendedSettingsViewModel()
        {
        }

        public IEnumerable<CultureInfo> AvailableCultures { get; }

        public object DialogContent
        {
            get { return this.dialogContent; }
            set { this.SetProperty(ref this.dialogContent, value); }
        }

        public bool IsDialogOpen
        {
            get { return this.isDialogOpen; }
            set { this.SetProperty(ref this.isDialogOpen, value); }
        }

        public string License
        {
            get { return this.license; }
            set { this.SetProperty(ref this.license, value); }
        }

        public string Message
        {
            get { return this.message; }
            set { this.SetProperty(ref this.message, value); }
        }
        public ICommand OpenManual
        {
            get { return this.openManual; }
            set { this.SetProperty(ref this.openManual, value); }
        }

        public ICommand RunChangePinDialog
        {
            get { return this.runChangePinDialog; }
            set { this.SetProperty(ref this.runChangePinDialog, value); }
        }

        public CultureInfo SelectedCulture
        {
            get { return this.selectedCulture; }
            set
            {
                // The warning only updates when the selection really changes. It is looked up in
                // the newly selected culture, so it appears in that language.
                if (this.SetProperty(ref this.selectedCulture, value))
                {
                    this.Message = I18nResources.Properties.Resources.ResourceManager.GetString("Language_change_warning", value);
                }
            }
        }

        public string SystemId
        {
            get { return this.systemId; }
            set { this.SetProperty(ref this.systemId, value); }
        }

        public string Title
        {
            get { return this.title; }
            set { this.SetProperty(ref this.title, value); }
        }

        public string Version
        {
            get { return this.version; }
            set { this.SetProperty(ref this.version, value); }
        }

        private void OnClosePinDialog()
        {
            this.IsDialogOpen = false;
            this.DialogContent = null;
            this.eventAggregator.GetEvent<CloseMaterialDesignDialog>().Unsubscribe(this.OnClosePinDialog);
        }

        private void SaveSettings()
        {
            // Applies whatever culture is selected at save time, even if it is unchanged.
            this.localizationService.SetCurrentCultureInfo(this.SelectedCulture);
        }

        private void SettingsClosing()
        {
            // No null check is needed here: this handler is only subscribed when an aggregator was
            // given.
            this.eventAggregator.GetEvent<SettingsSaveEvent>().Unsubscribe(this.SaveSettings);
            this.eventAggregator.GetEvent<SettingsClosingEvent>().Unsubscribe(this.SettingsClosing);
        }
    }
}
