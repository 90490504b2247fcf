/*
 * Modal window for choosing a patient: the selection handler stores the chosen patient in Patient,
 * and the OK and Cancel buttons set DialogResult to true or false and close the window.
 */
using ObdeVex.Domain;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace ObdeVex.Modules.Common.Views.Dialog
{
    public partial class ChoosePatientDialog : MetroWindow
    {
        public ChoosePatientDialog()
        {
            this.InitializeComponent();
        }

        public Patient Patient { get; set; } 

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Each selection overwrites Patient, so the last one wins; if none arrives, Patient keeps
        /// its earlier value.
        /// </summary>
        private void databaseView_SelectedPatient(DatabaseView view, Patient p)
        {
            this.Patient = p;
        }
    }
}
