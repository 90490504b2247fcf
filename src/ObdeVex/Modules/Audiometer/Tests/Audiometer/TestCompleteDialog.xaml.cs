/*
 * Code-behind for a window shown when a test finishes, which lets the user save or continue and
 * reports that choice as its DialogResult.
 */
using System.Windows;
using System.Windows.Media;
using MahApps.Metro.Controls;

namespace ObdeVex.Modules.Audiometer.Tests.Audiometer
{
    /// <summary>
    /// Interaction logic for TestCompleteDialog.xaml
    /// </summary>
    public partial class TestCompleteDialog : MetroWindow
    {
        public TestCompleteDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: true turns the label into a red error message. False leaves the label as it
        /// is, so it cannot undo an earlier true.
        /// </summary>
        public bool Errors
        {
            set
            {
                if (value)
                {
                    testCompleteLabel.Content = "Test is complete, but had errors.";
                    testCompleteLabel.Background = Brushes.Red;
                }
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // True means save and false means continue; when the window was opened with
            // ShowDialog, this value is what ShowDialog returns.
            DialogResult = true;
            Close();
        }

        private void btnContinue_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
