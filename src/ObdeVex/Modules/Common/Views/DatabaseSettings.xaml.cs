/*
 * Lets the user change the database password held by the NHibernateSessionManager singleton. A
 * change goes through only when the current password matches the stored one and both new-password
 * boxes agree. Edits to the new-password box keep the change button enabled only while the two
 * entries are equal, and a successful change clears all three boxes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObdeVex.Modules.Common.Views
{
    /// <summary>
    /// Interaction logic for DatabaseSettings.xaml
    /// </summary>
    public partial class DatabaseSettings : UserControl
    {
        public DatabaseSettings()
        {
            InitializeComponent();
        }

        private void passwordNew_TextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Two empty boxes also count as equal, so the button is enabled in that state too.
            buttonChange.IsEnabled = passwordNew.Password == passwordNew_Repeat.Password;
        }

        /// <summary>
        /// The two checks run in order and each returns early after its message, so ChangePassword
        /// is reached only when both pass.
        /// </summary>
        private void buttonChange_Click(object sender, RoutedEventArgs e)
        {
            //Verify whether entered password is valid
            if (passwordBox.Password != ObdeVex.Model.NHibernateSessionManager.Instance.Password)
            {
                MessageBox.Show("Current Password is not correct", "Error");
                return;
            }

            //Verify whether new password selection matches
            if (passwordNew.Password != passwordNew_Repeat.Password)
            {
                MessageBox.Show("Password selections do not match", "Error");
                return;
            }

            ObdeVex.Model.NHibernateSessionManager.Instance.ChangePassword(passwordNew.Password);
            MessageBox.Show("Password changed successfully", "Password Change");

            // The boxes are cleared only after a successful change; on either error they keep what
            // was typed.
            passwordBox.Password = "";
            passwordNew.Password = "";
            passwordNew_Repeat.Password = "";
        }

        private void passwordNew_PasswordChanged(object sender, RoutedEventArgs e)
        {
            buttonChange.IsEnabled = passwordNew.Password == passwordNew_Repeat.Password;
        }
    }
}
