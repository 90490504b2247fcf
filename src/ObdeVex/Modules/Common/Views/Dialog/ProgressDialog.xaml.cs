/*
 * A MetroWindow that binds to itself and exposes RecordNumber, raising PropertyChanged so XAML
 * bindings refresh when the count is set.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views.Dialog
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : MetroWindow, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        int _n;

        public int RecordNumber
        {
            get { return _n; }

            set
            {
                // Stores the value and notifies on every set, even when the value is unchanged.
                _n = value;
                NotifyPropertyChanged();
            }
        }

        public ProgressDialog()
        {
            InitializeComponent();
            this.DataContext = this; // For the INotifyPropertyChanged Mechanism
        }

        /// <summary>
        /// CallerMemberName fills in "RecordNumber" when this is called from that setter.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
