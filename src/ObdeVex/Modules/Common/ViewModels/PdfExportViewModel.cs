/*
 * Offers the PDF export of one test in a popup. The optional addon receives the test at
 * construction so it can offer its options for that test. Export asks for a target file, has the
 * PrintoutBuilder write the PDF there, remembers the path and closes the popup. Cancelling the
 * dialog leaves everything unchanged and the popup open.
 */
using System.Windows.Input;
using Microsoft.Win32;
using Obdevex.Common.Popup;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Printing;
using Prism.Commands;

namespace ObdeVex.Modules.Common.ViewModels
{
    /// <summary>
    /// The PDF export popup: the printout of a test, with the addon's printout options, saved as a
    /// PDF file the user names.
    /// </summary>
    public class PdfExportViewModel : PopupBindableBase
    {
        private readonly PrintoutBuilder printoutBuilder;
        private readonly StagingTest test;
        private string savedFilePath;

        public PdfExportViewModel(StagingTest test, PrintoutBuilder printoutBuilder, IPrinterPreviewAddon addon)
        {
            this.test = test;
            this.printoutBuilder = printoutBuilder;
            Addon = addon;
            if (addon != null)
            {
                addon.StagingTest = test;
            }

            ExportCommand = new DelegateCommand(Export);
            CloseCommand = new DelegateCommand(ClosePopup);
        }

        public IPrinterPreviewAddon Addon { get; }

        public ICommand CloseCommand { get; }

        public ICommand ExportCommand { get; }

        /// <summary>
        /// The file the printout was last saved to.
        /// </summary>
        public string SavedFilePath
        {
            get => savedFilePath;
            private set => SetProperty(ref savedFilePath, value);
        }

        private void Export()
        {
            var dialog = new SaveFileDialog
            {
                FileName = test?.Name ?? "Printout",
                DefaultExt = ".pdf",
                Filter = "PDF Documents (.pdf)|*.pdf"
            };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            printoutBuilder.SavePdf(test, dialog.FileName);
            SavedFilePath = dialog.FileName;
            ClosePopup();
        }
    }
}
