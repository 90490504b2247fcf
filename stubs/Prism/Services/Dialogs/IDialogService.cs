// Stand-in for Prism's IDialogService (the Prism library is not served here), written from its callers.
namespace Prism.Services.Dialogs
{
    public interface IDialogService
    {
        /// <summary>
        /// Shows the view named <paramref name="name"/> (the name of its class) in a modal window and
        /// returns when the window closes. The view's DataContext (its view model by convention, when it
        /// has none) must implement <see cref="IDialogAware"/>.
        /// </summary>
        void ShowDialog(string name);
    }
}
