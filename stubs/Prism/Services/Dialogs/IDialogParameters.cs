// Stand-in for Prism's IDialogParameters (the Prism library is not served here), written from its callers.
namespace Prism.Services.Dialogs
{
    /// <summary>
    /// The parameters a dialog is opened with. Its callers open dialogs by name only and read no
    /// parameter, so it holds none.
    /// </summary>
    public interface IDialogParameters
    {
    }
}
