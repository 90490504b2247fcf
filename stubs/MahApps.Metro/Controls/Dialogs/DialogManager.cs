// Stand-in for MahApps.Metro's DialogManager (the MahApps.Metro library is not served here), written from its callers.
// The messages are shown in WPF message boxes owned by the window.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace MahApps.Metro.Controls.Dialogs
{
    public static class DialogManager
    {
        /// <summary>
        /// Shows the message modally and returns the answer: OK is Affirmative, Cancel (offered only
        /// with <see cref="MessageDialogStyle.AffirmativeAndNegative"/>) or closing the box is Negative.
        /// </summary>
        public static MessageDialogResult ShowModalMessageExternal(MetroWindow window, string title, string message, MessageDialogStyle style)
        {
            MessageBoxButton buttons = style == MessageDialogStyle.AffirmativeAndNegative ? MessageBoxButton.OKCancel : MessageBoxButton.OK;
            MessageBoxResult answer = window != null
                ? MessageBox.Show(window, message, title, buttons)
                : MessageBox.Show(message, title, buttons);
            return answer == MessageBoxResult.OK ? MessageDialogResult.Affirmative : MessageDialogResult.Negative;
        }

        /// <summary>
        /// Shows the message on the window's dispatcher; the task ends with the answer.
        /// </summary>
        public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message, MessageDialogStyle style)
        {
            Dispatcher dispatcher = window?.Dispatcher ?? Dispatcher.CurrentDispatcher;
            return dispatcher.InvokeAsync(() => ShowModalMessageExternal(window, title, message, style)).Task;
        }
    }
}
