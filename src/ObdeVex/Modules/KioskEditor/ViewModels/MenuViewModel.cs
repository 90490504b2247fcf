/*
 * Backs the editor's file menu: new, load, save, save-as, exit and two settings popups. It keeps
 * the current file path and mirrors whether the shared descriptor service holds an application
 * definition. That flag gates saving and the preset tool. Loading reads a signed JSON definition
 * through the serializer queue, hands it to the descriptor service and selects the first view.
 * Saving signs into memory and then overwrites the chosen file. With no path yet, Save defers to
 * save-as, which picks a path and calls Save again.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Common.ViewModels;
using ObdeVex.Modules.KioskEditor.Services;

using Bralera.Common.Services;

using Prism.Commands;
using Prism.Mvvm;

namespace ObdeVex.Modules.KioskEditor.ViewModels
{
    public class MenuViewModel : BindableBase
    {
        private readonly IAppDescryptorService appDescryptorService;
        private readonly ApplicationDescryptorFactory applicationDescryptorFactory;
        private readonly JsonSerializerQueue jsonSerializerQueue;
        /// <summary>
        /// Starts false and is updated only by the descriptor-changed event, so the gated commands
        /// stay disabled until that event fires after construction.
        /// </summary>
        private bool definitonAvailable;

        /// <summary>
        /// Null at start and empty after New; both make SaveMethod route to the save-as dialog.
        /// </summary>
        private string fileName;

        private readonly IPopupController popupController;
        private readonly SelectedSlideService selectedSlideService;

        public MenuViewModel(
            IAppDescryptorService appDescryptorService,
            ApplicationDescryptorFactory applicationDescryptorFactory,
            JsonSerializerQueue jsonSerializerQueue,
            IPopupController popupController,
            SelectedSlideService selectedSlideService)
        {
            SaveFile = new DelegateCommand(() =>
            {
                SaveMethod();
            }).ObservesCanExecute(() => DefinitonAvailable);
            SaveFileAs = new DelegateCommand(SaveAsMethod).ObservesCanExecute(() => DefinitonAvailable);
            // Loading runs on the UI thread: the new descriptor recolours the theme and refills
            // the slide views, which only that thread may do.
            LoadFile = new DelegateCommand(LoadMethod);
            NewFile = new DelegateCommand(NewApplicationMethod);
            Exit = new DelegateCommand(ExitMethod);
            OpenSettingsPresetTool = new DelegateCommand(
                    OpenSettingsPresetToolMethod)
                .ObservesCanExecute(() => DefinitonAvailable);
            OpenSlidePreviewSettings = new DelegateCommand(OpenSlidePreviewSettingsMethod);

            this.appDescryptorService = appDescryptorService;
            this.applicationDescryptorFactory = applicationDescryptorFactory;
            this.jsonSerializerQueue = jsonSerializerQueue;
            this.popupController = popupController;
            this.selectedSlideService = selectedSlideService;


            appDescryptorService.ApplicationDescryptorChanged += AppDescryptorService_ApplicationDescryptorChanged;
        }

        public bool DefinitonAvailable
        {
            get
            {
                return definitonAvailable;
            }

            set
            {
                SetProperty(ref definitonAvailable, value);
            }
        }

        public ICommand Exit
        {
            get;
            set;
        }

        public ICommand LoadFile
        {
            get;
            set;
        }

        public ICommand NewFile
        {
            get;
            set;
        }

        public ICommand OpenSettingsPresetTool
        {
            get;
            set;
        }

        public ICommand OpenSlidePreviewSettings
        {
            get;
            set;
        }

        public ICommand SaveFile
        {
            get;
            set;
        }

        public ICommand SaveFileAs
        {
            get;
            set;
        }

        private void AppDescryptorService_ApplicationDescryptorChanged(
            object? sender,
            EventArgs e)
        {
            // A null descriptor disables save, save-as and the preset tool.
            DefinitonAvailable = appDescryptorService.ApplicationDescryptor != null;
        }

        private void ExitMethod()
        {
            Application.Current.Shutdown();
        }

        private void LoadMethod()
        {
            var loadFileDialog = new Microsoft.Win32.OpenFileDialog();
            // ShowDialog returns a nullable bool; only an explicit true proceeds, so cancelling
            // leaves the current definition and path untouched.
            if (loadFileDialog.ShowDialog() == true)
            {
                // Any exception from opening, deserializing or selecting the first view ends in
                // the same popup.
                try
                {
                    ApplicationDescryptor? applicationDescryptor;
                    using (Stream stream = File.OpenRead(loadFileDialog.FileName))
                    {
                        applicationDescryptor =
                            jsonSerializerQueue.DeserializeSignedData<ApplicationDescryptor>(stream);
                    }

                    // The service is assigned only after deserializing finishes, so a file that
                    // fails to parse leaves the current definition in place.
                    appDescryptorService.ApplicationDescryptor = applicationDescryptor;
                    // The path is remembered only once the file is read, so a later Save never
                    // writes another definition over a file that failed to open.
                    fileName = loadFileDialog.FileName;
                    // FirstOrDefault gives null when the definition has no views, leaving no slide
                    // selected.
                    selectedSlideService.SelectedSlide =
                        appDescryptorService.ApplicationDescryptor.ViewsOrder.FirstOrDefault();
                }
                catch
                {
                    popupController.Pop(new MessagePopupViewModel("Could not open file"));
                }
            }
        }

        private void NewApplicationMethod()
        {
            // Clearing the path makes the first Save on the new definition ask where to write it.
            fileName = string.Empty;
            appDescryptorService.ApplicationDescryptor = applicationDescryptorFactory.CreateEmptyDefinition();
            selectedSlideService.SelectedSlide =
                appDescryptorService.ApplicationDescryptor.ViewsOrder.FirstOrDefault();
        }

        private void OpenSettingsPresetToolMethod()
        {
            popupController.Pop<SettingsDialogViewModel>();
        }

        private void OpenSlidePreviewSettingsMethod()
        {
            popupController.Pop<SlidePreviewSettingsViewModel>();
        }

        private void SaveAsMethod()
        {
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.FileName = "KioskAppDefinition";
            saveFileDialog.Filter = "KAD Files (*.kad)|*.kad";
            saveFileDialog.DefaultExt = "kad";
            // AddExtension with DefaultExt appends ".kad" when the typed name has no extension.
            saveFileDialog.AddExtension = true;
            if (saveFileDialog.ShowDialog() == true)
            {
                // The path is stored before saving, so later Save commands reuse it. SaveMethod
                // then sees a non-empty path and does not open this dialog again.
                this.fileName = saveFileDialog.FileName;
                SaveMethod();
            }
        }

        private bool SaveMethod()
        {
            if (string.IsNullOrEmpty(fileName))
            {
                SaveAsMethod();
                // Returns false even though SaveAsMethod may have saved the file itself.
                return false;
            }

            // The definition is signed in memory first, so a failed signing leaves the file as it
            // was and is reported.
            var signedDefinition = new MemoryStream();
            bool signed;
            try
            {
                // Failure is reported either by a false result or by an exception; both are
                // handled alike below.
                signed = jsonSerializerQueue.SignAndSerialize(appDescryptorService.ApplicationDescryptor, signedDefinition);
            }
            catch
            {
                signed = false;
            }
            if (!signed)
            {
                popupController.Pop(new MessagePopupViewModel("Could not save file"));
                return false;
            }

            var fileInfo = new FileInfo(fileName);
            // FileMode.Truncate needs an existing file and throws otherwise, so a missing file is
            // first created empty.
            if (!fileInfo.Exists)
            {
                using (var stream = fileInfo.Create())
                {
                }
            }

            using (var stream = new FileStream(fileName, FileMode.Truncate))
            {
                // WriteTo copies the whole buffer whatever the stream's position, so the written
                // file holds exactly the signed bytes.
                signedDefinition.WriteTo(stream);
                return true;
            }
        }
    }
}
