/*
 * Shows a WPF error box that asks a Yes or No question, and shows the extra detail text in a
 * second box only if the user answers Yes.
 */
using System.Windows;

namespace Bralera.UserNotification.WPF
{
    public class MessageBoxNotificationService
    {
        public enum MessageType
        {
            MoreInfoError
        }

        public void ShowMessage(MessageType messageType, string mainMessage, string moreInfo)
        {
            string title = string.Empty;

            if (messageType == MessageType.MoreInfoError)
            {
                title = "Error";
                mainMessage += "\n\n Would you like to see more information?";
            }

            // No is the default button, so pressing Enter skips the detail box.
            MessageBoxResult result = MessageBox.Show(mainMessage, title, MessageBoxButton.YesNo, MessageBoxImage.Error, MessageBoxResult.No);

            if (result == MessageBoxResult.Yes)
            {
                MessageBox.Show(moreInfo, title, MessageBoxButton.OK);
            }

        }


    }
}
