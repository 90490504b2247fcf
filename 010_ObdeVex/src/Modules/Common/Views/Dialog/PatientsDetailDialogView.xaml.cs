using System;
using System.Windows.Controls;
using ObdeVex.Domain;

namespace ObdeVex.Modules.Common.Views.Dialog
{
    /// <summary>
    /// Logica di interazione per PatientsDetailDialogView.xaml
    /// </summary>
    public partial class PatientsDetailDialogView : UserControl
    {
        /// <summary>
        /// Loads the XAML-defined content; without InitializeComponent the view stays empty.
        /// The title and gender boxes list their enums' values.
        /// </summary>
        public PatientsDetailDialogView()
        {
            InitializeComponent();
            TitleBox.ItemsSource = Enum.GetValues(typeof(Title));
            GenderBox.ItemsSource = Enum.GetValues(typeof(Gender));
        }
    }
}
