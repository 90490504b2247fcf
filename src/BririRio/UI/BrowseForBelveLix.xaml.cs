/*
 * Dialog that shows the boxes known to the BririRio instance it is given and lets the user pick
 * one. It binds to itself through DataContext and refreshes the list when it opens and when the
 * refresh button is clicked. Closing through OK or a double click sets DialogResult true only when
 * something is selected.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BririRio.UI
{
    /// <summary>
    /// Interaction logic for BrowseForBelveLix.xaml
    /// </summary>
    public partial class BrowseForBelveLix : MetroWindow, INotifyPropertyChanged
    {
        private BririRio comm;

        private ICollection<BelveLixReference> _connections;
        public ICollection<BelveLixReference> Connections
        {
            get
            {
                return _connections;
            }
            set
            {                
                _connections = value;
                // Raising the notification lets the bound list pick up the collection assigned
                // after a refresh.
                OnPropertyChanged(nameof(Connections));
            }
        }
        public BelveLixReference SelectedConnection { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public BrowseForBelveLix(BririRio comm)
        {
            this.comm = comm;
            InitializeComponent();

            DataContext = this;

            // Started without awaiting, so the constructor returns before the list is filled and
            // an exception in Refresh goes unobserved.
            DoRefresh();
            
        }


        private async Task DoRefresh()
        {
            await comm.Refresh();
            // Runs only after Refresh completes, so the list includes the Audaera and zeroconf
            // sightings it gathered.
            Connections = comm.ListOfBoxes();
        }

        private async void button_Click(object sender, RoutedEventArgs e)
        {
            await DoRefresh();
        }

        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedConnection = (BelveLixReference)connectionList.SelectedItem;
            // OK can be used only while an item is selected.
            buttonOK.IsEnabled = (SelectedConnection != null);
        }

        private void connectionList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click with nothing selected still closes the dialog, with DialogResult
            // false.
            DialogResult = (SelectedConnection != null);
            Close();
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = (SelectedConnection != null);
            Close();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
