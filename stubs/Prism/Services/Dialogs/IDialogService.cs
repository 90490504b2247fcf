// Stand-in for Prism's IDialogService (the Prism library is not served here), written from its callers.
namespace Prism.Services.Dialogs
{
    public interface IDialogService
    {
        /// <summary>
        /// Shows the view registered under <paramref name="name"/> (RegisterDialog) in a modal window and
        /// returns when the window closes. The view's DataContext (its registered view model, when it
        /// has none) must implement <see cref="IDialogAware"/>.
        /// </summary>
        void ShowDialog(string name);
    }
}
