// Stand-in for Prism's IDialogResult (the Prism library is not served here), written from its callers.
namespace Prism.Services.Dialogs
{
    public interface IDialogResult
    {
        ButtonResult Result { get; }
    }
}
