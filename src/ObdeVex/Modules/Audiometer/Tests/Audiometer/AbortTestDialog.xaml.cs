/*
 * Shows a window whose only handler closes it on a click and returns no choice, so callers learn
 * only that it was dismissed.
 */
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Tests.Audiometer
{
    /// <summary>
    /// Interaction logic for AbortTestDialog.xaml
    /// </summary>
    public partial class AbortTestDialog : MetroWindow
    {
        public AbortTestDialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
