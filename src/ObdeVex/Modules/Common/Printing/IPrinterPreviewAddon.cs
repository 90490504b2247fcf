using ObdeVex.Modules.Common.Model;
using System;

namespace ObdeVex.Modules.Common.Printing
{
    /// <summary>
    /// Setting StagingTest triggers the preview to be built and shown.
    /// </summary>
    public interface IPrinterPreviewAddon
    {
        /// <summary>
        /// Don't set the settings until you need to do something...
        /// Sets the swap of the PrintingFlowDocument ;Sets the Previewdialog ;Present the preview
        /// </summary>
        StagingTest StagingTest { set; get; }

        /// <summary>
        /// Event send by the popup when someparameters have changed and a redraw is necessary
        /// </summary>
        event EventHandler RedrawRequested;
    }
}
