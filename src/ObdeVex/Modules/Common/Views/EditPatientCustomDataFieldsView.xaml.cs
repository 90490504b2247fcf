/*
 * Two lists of custom data fields, existing and visible, where a selection in one list clears the
 * selection in the other and shows only the button that moves items in that direction. Each
 * handler ignores a SelectedIndex of -1, so clearing the other list does not bounce back.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace ObdeVex.Modules.Common.Views
{
    public partial class EditPatientCustomDataFieldsView : UserControl
    {
        public EditPatientCustomDataFieldsView()
        {
            InitializeComponent();
        }

        private void ExistentListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listView = sender as ListView;
            if (listView != null && listView.SelectedIndex != -1)
            {
                // This raises VisibleListView_SelectionChanged, which stops at its -1 check.
                VisibleListView.SelectedIndex = -1;
                MoveToVisibleBtn.Visibility = Visibility.Visible;
                MoveFromVisibleBtn.Visibility = Visibility.Hidden;
            }
        }

        private void VisibleListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listView = sender as ListView;
            if (listView != null && listView.SelectedIndex != -1)
            {
                ExistentListView.SelectedIndex = -1;
                MoveFromVisibleBtn.Visibility = Visibility.Visible;
                MoveToVisibleBtn.Visibility = Visibility.Hidden;
            }
        }
    }
}
