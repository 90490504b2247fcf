// Stand-in for Prism's ButtonResult (the Prism library is not served here), written from its callers.
namespace Prism.Services.Dialogs
{
    public enum ButtonResult
    {
        OK = 1,
    }
}
