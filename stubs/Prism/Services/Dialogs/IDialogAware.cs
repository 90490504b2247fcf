// Stand-in for Prism's IDialogAware (the Prism library is not served here), written from its callers.
using System;

namespace Prism.Services.Dialogs
{
    public interface IDialogAware
    {
        /// <summary>The dialog window's title.</summary>
        string Title { get; }

        /// <summary>Raised by the view model to close its dialog.</summary>
        event Action<IDialogResult> RequestClose;

        /// <summary>Asked before the dialog window closes; false keeps it open.</summary>
        bool CanCloseDialog();

        void OnDialogClosed();

        /// <summary>Called when the dialog window has loaded.</summary>
        void OnDialogOpened(IDialogParameters parameters);
    }
}
