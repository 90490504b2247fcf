/*
 * Shows a preview of one test's printout in a popup and prints it. The preview document is built
 * once at construction and rebuilt each time the addon raises RedrawRequested. Printing builds a
 * fresh printout instead of reusing the preview document. While a preview build runs, the
 * block-on-redraw service's BlockRedraw flag is set.
 */
using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Bralera.Common.Logging;
using Obdevex.Common.Popup;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Printing;
using ObdeVex.Modules.Common.Services;
using Prism.Commands;

namespace ObdeVex.Modules.Common.ViewModels
{
    /// <summary>
    /// The print preview popup: the printout of a test, rebuilt whenever the addon (the module's
    /// printout options) asks for it, and printed on the printer the user picks.
    /// </summary>
    public class PrintPreviewViewModel : PopupBindableBase
    {
        private readonly PrintoutBuilder printoutBuilder;
        private readonly StagingTest test;
        private readonly ILogger logger;
        private readonly PrintPreviewBlockOnRedrawService blockOnRedrawService;
        private FixedDocumentSequence document;

        public PrintPreviewViewModel(PrintoutBuilder printoutBuilder, StagingTest test, ILogger logger,
            PrintPreviewBlockOnRedrawService blockOnRedrawService, IPrinterPreviewAddon addon)
        {
            this.printoutBuilder = printoutBuilder;
            this.test = test;
            this.logger = logger;
            this.blockOnRedrawService = blockOnRedrawService;
            Addon = addon;

            PrintCommand = new DelegateCommand(Print);
            CloseCommand = new DelegateCommand(ClosePopup);

            if (addon != null)
            {
                // Setting the test makes the addon show its options for it.
                addon.StagingTest = test;
                // The handler is attached only after the addon got the test, so setting the test
                // cannot reach this view model's Redraw. The constructor's own Redraw below draws
                // the first document.
                addon.RedrawRequested += Addon_RedrawRequested;
            }

            Redraw();
        }

        public IPrinterPreviewAddon Addon { get; }

        public ICommand CloseCommand { get; }

        public FixedDocumentSequence Document
        {
            get => document;
            private set => SetProperty(ref document, value);
        }

        public ICommand PrintCommand { get; }

        private void Addon_RedrawRequested(object sender, EventArgs e)
        {
            Redraw();
        }

        private void Print()
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() == true)
            {
                // ShowDialog returns a nullable bool, so only an explicit true prints. The print
                // job is named after the test, or "Printout" when there is none.
                dialog.PrintDocument(printoutBuilder.BuildPrintout(test), test?.Name ?? "Printout");
            }
        }

        private void Redraw()
        {
            if (blockOnRedrawService != null)
            {
                blockOnRedrawService.BlockRedraw = true;
            }

            try
            {
                Document = printoutBuilder.BuildPrintoutFixedDocumentSequence(test);
            }
            catch (Exception e)
            {
                // A failed build is logged and the preview is cleared instead of the exception
                // leaving this method. The finally block resets BlockRedraw whether the build
                // succeeded or failed.
                logger?.Log(LogType.Error, "The print preview could not be built: " + e);
                Document = null;
            }
            finally
            {
                if (blockOnRedrawService != null)
                {
                    blockOnRedrawService.BlockRedraw = false;
                }
            }
        }
    }
}
