/*
 * Edits the mail attachment mode, the pass and refer message texts, and the optional pass and
 * refer PDF files held by the printout settings service. As with the other settings pages, a save
 * event writes the mode and texts and calls Save, a reload event refreshes the service and reads
 * everything again, and a closing event removes the subscriptions. The PDF commands work
 * differently: import and remove act on the service at once through its set and clear methods,
 * without waiting for a save event, and only update the availability flag and the displayed name
 * here. Availability is derived from whether the service reports a non-empty file name.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels
{
    using ObdeVex.Modules.Common.Events;
    using ObdeVex.Modules.Kiosk.Model;
    using ObdeVex.Modules.Kiosk.Services.Abstract;
    using Microsoft.Win32;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Mvvm;
    using System.Windows.Input;

    internal class PatientPdfSettingsViewModel : BindableBase
    {
        private readonly IEventAggregator eventAggregator;
        private MailAttachmentMode mailAttachmentMode;
        private bool passPdfAvailable;
        private string passPdfName;
        private string passText;

        private bool referPdfAvailable;
        private string referPdfName;
        private string referText;
        private IKioskPrintoutSettingsService settingsService;

        public PatientPdfSettingsViewModel(IKioskPrintoutSettingsService settingsService, IEventAggregator eventAggregator)
        {
            this.settingsService = settingsService;
            this.eventAggregator = eventAggregator;

     
            // With a null aggregator no handlers are registered, so the values are loaded once and
            // are never saved or reloaded through events.
            eventAggregator?.GetEvent<SettingsSaveEvent>().Subscribe(this.SaveSettings);
            eventAggregator?.GetEvent<SettingsClosingEvent>().Subscribe(this.Closing);
            eventAggregator?.GetEvent<ReloadSettingsRequired>().Subscribe(this.LoadProperties);

            this.ImportPassPdf = new DelegateCommand(this.ImportPassPdfMethod);
            this.RemovePassPdf = new DelegateCommand(this.RemovePassPdfMethod);
            this.ImportReferPdf = new DelegateCommand(this.ImportReferPdfMethod);
            this.RemoveReferPdf = new DelegateCommand(this.RemoveReferPdfMethod);

            // The commands exist before the first load, so the view has them bound as soon as the
            // initial values arrive.
            this.LoadProperties();
        }

        public ICommand ImportPassPdf { get; set; }

        public ICommand ImportReferPdf { get; set; }

        public MailAttachmentMode MailAttachmentMode
        {
            get
            {
                return this.mailAttachmentMode;
            }
            set
            {
                this.SetProperty(ref this.mailAttachmentMode, value);
            }
        }

        public bool PassPdfAvailable
        {
            get
            {
                return this.passPdfAvailable;
            }
            set
            {
                this.SetProperty(ref this.passPdfAvailable, value);
            }
        }

        /// <summary>
        /// The name can only be set from inside this class, and is always taken from the service
        /// after a load or an import.
        /// </summary>
        public string PassPdfName
        {
            get
            {
                return this.passPdfName;
            }

            private set
            {
                this.SetProperty(ref this.passPdfName, value);
            }
        }

        public string PassText
        {
            get
            {
                return this.passText;
            }
            set
            {
                this.SetProperty(ref this.passText, value);
            }
        }

        public bool ReferPdfAvailable
        {
            get
            {
                return this.referPdfAvailable;
            }
            set
            {
                this.SetProperty(ref this.referPdfAvailable, value);
            }
        }

        public string ReferPdfName
        {
            get
            {
                return this.referPdfName;
            }

            private set
            {
                this.SetProperty(ref this.referPdfName, value);
            }
        }

        public string ReferText
        {
            get
            {
                return this.referText;
            }
            set
            {
                this.SetProperty(ref this.referText, value);
            }
        }

        public ICommand RemovePassPdf { get; set; }

        public ICommand RemoveReferPdf { get; set; }

        /// <summary>
        /// Removes all three handlers, so a closed settings page no longer writes its texts on a
        /// later save event or refreshes on a later reload event.
        /// </summary>
        private void Closing()
        {
            this.eventAggregator.GetEvent<ReloadSettingsRequired>().Unsubscribe(this.LoadProperties);
            this.eventAggregator.GetEvent<SettingsSaveEvent>().Unsubscribe(this.SaveSettings);
            this.eventAggregator.GetEvent<SettingsClosingEvent>().Unsubscribe(this.Closing);
        }

        /// <summary>
        /// The dialog is limited to .pdf files. ShowDialog returns a bool?, and only an explicit
        /// true continues; cancelling gives false or null and leaves everything unchanged.
        /// </summary>
        private void ImportPassPdfMethod()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "PDF|*.pdf";

            var result = openFileDialog.ShowDialog();
            if (result == true)
            {
                this.settingsService.SetEmailPassFile(openFileDialog.FileName);
                this.PassPdfAvailable = true;
                // The displayed name is read back from the service rather than from the dialog's
                // path, so it shows whatever name the service stored for the chosen file.
                this.PassPdfName = this.settingsService.PassPdfName;
            }
        }

        /// <summary>
        /// Works like the pass import, but through the service's refer file methods and properties.
        /// </summary>
        private void ImportReferPdfMethod()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "PDF|*.pdf";

            var result = openFileDialog.ShowDialog();
            if (result == true)
            {
                this.settingsService.SetEmailReferFile(openFileDialog.FileName);
                this.ReferPdfAvailable = true;
                this.ReferPdfName = this.settingsService.ReferPdfName;
            }
        }

        private void LoadProperties()
        {
            // Refresh is called before any value is read, so every property below reflects the
            // refreshed service state.
            this.settingsService.Refresh();
            this.MailAttachmentMode = this.settingsService.Mode;
            this.PassText = this.settingsService.PassText;
            this.ReferText = this.settingsService.ReferText;
            // A null or "" ReferPdfName makes the refer PDF unavailable; any other name makes it
            // available.
            if (!string.IsNullOrEmpty(this.settingsService.ReferPdfName))
            {
                this.ReferPdfAvailable = true;
            }
            else
            {
                this.ReferPdfAvailable = false;
            }

            this.ReferPdfName = this.settingsService.ReferPdfName;

            if (!string.IsNullOrEmpty(this.settingsService.PassPdfName))
            {
                this.PassPdfAvailable = true;
            }
            else
            {
                this.PassPdfAvailable = false;
            }

            this.PassPdfName = this.settingsService.PassPdfName;
        }

        /// <summary>
        /// Only the availability flag is cleared; PassPdfName keeps its old text until
        /// LoadProperties runs again.
        /// </summary>
        private void RemovePassPdfMethod()
        {
            this.settingsService.ClearPassPdf();
            this.PassPdfAvailable = false;
        }

        /// <summary>
        /// As with the pass PDF, the service is cleared at once and ReferPdfName keeps its text
        /// until the next load.
        /// </summary>
        private void RemoveReferPdfMethod()
        {
            this.settingsService.ClearReferPdf();
            this.ReferPdfAvailable = false;
        }

        /// <summary>
        /// The PDF files are not part of this save, because import and remove already applied them
        /// to the service; only the mode and the two texts are written here.
        /// </summary>
        private void SaveSettings()
        {
            this.settingsService.Mode = this.MailAttachmentMode;
            this.settingsService.PassText = this.PassText;
            this.settingsService.ReferText = this.ReferText;

            this.settingsService.Save();
        }
    }
}
