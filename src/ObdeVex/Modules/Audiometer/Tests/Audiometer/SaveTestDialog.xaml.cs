/*
 * Asks whether to save the test or keep going. Save sets DialogResult to true and Continue sets it
 * to false, and that value is what ShowDialog returns to the caller.
 */
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Tests.Audiometer
{
    /// <summary>
    /// Interaction logic for SaveTestDialog.xaml
    /// </summary>
    public partial class SaveTestDialog : MetroWindow
    {
        public SaveTestDialog()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
       
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
            
        }

        private void btnContinue_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }
    }
}
