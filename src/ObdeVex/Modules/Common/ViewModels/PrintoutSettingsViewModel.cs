/*
 * Keeps editable copies of the printout settings for the settings page: the header text, the
 * additional text, whether the calibration date is shown, and the custom logo bytes. The values
 * are read from the settings service at construction and on the cancel event, which throws away
 * unsaved edits. They are written back and persisted together on the save event. Choosing or
 * removing a logo changes only the copy until then.
 */
using System.IO;
using System.Windows.Input;
using ObdeVex.Common.Services;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Services;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace ObdeVex.Modules.Common.ViewModels
{
    /// <summary>
    /// The printout settings: header and additional text, the calibration date and the custom logo.
    /// Edits are stored when the settings are saved and dropped when they are cancelled.
    /// </summary>
    public class PrintoutSettingsViewModel : BindableBase
    {
        private readonly IIOService ioService;
        private readonly IPrintoutSettingsService settings;
        private bool calibrationDateVisibility;
        private byte[] customLogo;
        private string printoutAdditionalText;
        private string printoutHeaderText;

        public PrintoutSettingsViewModel(IPrintoutSettingsService settings, IIOService ioService, IEventAggregator eventAggregator)
        {
            this.settings = settings;
            this.ioService = ioService;
            eventAggregator?.GetEvent<SettingsSaveEvent>().Subscribe(SaveSettings);
            eventAggregator?.GetEvent<SettingsCancelEvent>().Subscribe(LoadSettings);

            ChooseLogoCommand = new DelegateCommand(ChooseLogo);
            RemoveLogoCommand = new DelegateCommand(() => CustomLogo = null);
            LoadSettings();
        }

        public bool CalibrationDateVisibility
        {
            get => calibrationDateVisibility;
            set => SetProperty(ref calibrationDateVisibility, value);
        }

        public ICommand ChooseLogoCommand { get; }

        /// <summary>
        /// The logo image file's bytes; null for no logo.
        /// </summary>
        public byte[] CustomLogo
        {
            get => customLogo;
            set
            {
                // For arrays, SetProperty's equality check compares references, so HasCustomLogo
                // is announced only when a different array, or null, is assigned. Assigning the
                // same array again raises nothing.
                if (SetProperty(ref customLogo, value))
                {
                    RaisePropertyChanged(nameof(HasCustomLogo));
                }
            }
        }

        /// <summary>
        /// Both null and a zero-length array count as no logo: an empty file chosen as the logo
        /// gives false.
        /// </summary>
        public bool HasCustomLogo => customLogo != null && customLogo.Length > 0;

        public string PrintoutAdditionalText
        {
            get => printoutAdditionalText;
            set => SetProperty(ref printoutAdditionalText, value);
        }

        public string PrintoutHeaderText
        {
            get => printoutHeaderText;
            set => SetProperty(ref printoutHeaderText, value);
        }

        public ICommand RemoveLogoCommand { get; }

        private void ChooseLogo()
        {
            // A cancelled dialog returns at once and keeps the current logo.
            if (!ioService.OpenFileDialog(out string path, string.Empty, ".png"))
            {
                return;
            }

            using (Stream stream = ioService.OpenFile(path))
            using (var memory = new MemoryStream())
            {
                // The whole file is copied into memory, and both streams are disposed on leaving
                // the using blocks. The bytes become the logo rather than the path, so the setting
                // does not depend on the file staying where it was.
                stream.CopyTo(memory);
                CustomLogo = memory.ToArray();
            }
        }

        private void LoadSettings()
        {
            PrintoutHeaderText = settings.PrintoutHeaderText;
            PrintoutAdditionalText = settings.PrintoutAdditionalText;
            CalibrationDateVisibility = settings.CalibrationDateVisibility;
            CustomLogo = settings.CustomLogoAsByteArray;
        }

        private void SaveSettings()
        {
            settings.PrintoutHeaderText = PrintoutHeaderText;
            settings.PrintoutAdditionalText = PrintoutAdditionalText;
            settings.CalibrationDateVisibility = CalibrationDateVisibility;
            settings.CustomLogoAsByteArray = CustomLogo;
            settings.Save();
        }
    }
}
