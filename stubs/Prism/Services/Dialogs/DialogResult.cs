// Stand-in for Prism's DialogResult (the Prism library is not served here), written from its callers.
namespace Prism.Services.Dialogs
{
    public class DialogResult : IDialogResult
    {
        public DialogResult(ButtonResult result)
        {
            Result = result;
        }

        public ButtonResult Result { get; }
    }
}
