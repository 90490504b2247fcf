/*
 * A user control with a patient grid and a company grid, each with a search box, plus a filter
 * dialog for patients and add, edit and delete dialogs for companies. Company data is read and
 * written through the company service. The breadcrumb is set to Home then Database, and crumb
 * clicks and patient double-clicks are passed to the host through events. Each time the control
 * becomes visible it runs Refresh, which awaits the patient refresh and then the company refresh.
 * Search terms are stored in fields only when a search button is pressed, so a refresh uses the
 * last submitted term, not the text being typed.
 */
using ObdeVex.Model.DataAcessObjects;
using ObdeVex.Modules.Common.Controls;
using ObdeVex.Modules.Common.Views;
using ObdeVex.Modules.Common.Views.Dialog;
using ObdeVex.Views.Dialog;
using Bralera.Common.Services;
using ObdeVex.Model;
using Bralera.DataProvider;
using ObdeVex.Domain;
using ObdeVex.Model.Filter;
using ObdeVex.Model.Services;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObdeVex.Modules.Common.Views
{
    public partial class DatabaseView : UserControl
    {
        /// <summary>
        /// Passed with employRelative to the filter dialog each time it opens.
        /// </summary>
        public bool ageCorrect;
        /// <summary>
        /// Set in the constructor; all company loading, saving and deleting goes through it.
        /// </summary>
        public ICompanyDao CompanyService;
        public IDatabase database;
        /// <summary>
        /// Last submitted patient search term; cleared after an upload and after the remove action.
        /// </summary>
        private string _search;
        /// <summary>
        /// Last submitted company search term, passed to QueryForCompanies; it stays null until the
        /// first company search.
        /// </summary>
        private string _searchCompanies;
        public bool employRelative;
        /// <summary>
        /// Starts as an empty filter and is replaced by whatever the dialog returns.
        /// </summary>
        private PatientFilter _filter = new PatientFilter();
        /// <summary>
        /// Set only while an upload runs; ReportProgress writes to it, so it must be non-null
        /// whenever progress is reported.
        /// </summary>
        private ProgressDialog pd;

        public DatabaseView()
        {
            InitializeComponent();
            // The service must be set before the first refresh, which can run as soon as the
            // control becomes visible.
            CompanyService = ServiceLocator.Instance.CompanyService;
            UpdateBreadcrumb();
        }

        public event ViewHandler DoubleClickPatient;
        public event SelectedPatientHandler SelectedPatient;
        public event LinkClickedDelegate LinkClicked;

        public Guid CategorisationGroupId { get; set; }

        /// <summary>
        /// A null or empty filter counts as no filter; this value drives the filter button's check
        /// state.
        /// </summary>
        public bool HasFilter => _filter != null && !_filter.IsEmpty;

        public IPatient Patient { get; set; }

        /// <summary>
        /// This is async void, so callers cannot await it; the two reloads run one after the other,
        /// never together.
        /// </summary>
        public async void Refresh()
        {
            await RefreshPatients();

            await RefreshCompanies();
        }

        /// <summary>
        /// Passes the clicked node on to LinkClicked subscribers; with no subscribers the click
        /// does nothing.
        /// </summary>
        private void bcBar_CrumbClicked(BreadcrumbBar bar, IParent Node)
        {
            if (LinkClicked != null) LinkClicked(this, Node);
        }

        private void BtnAddCompany_Click(object sender, RoutedEventArgs e)
        {
            EditCompany(null);
        }

        private void BtnEditCompany_Click(object sender, RoutedEventArgs e)
        {
            // Needs a selected Company; dgCompanies_SelectionChanged enables this button only
            // while something is selected.
            EditCompany((dgCompanies.SelectedItem as Company).Id);
        }

        private async void btnFilter_Click(object sender, RoutedEventArgs e)
        {
            // Ties the check state to whether a filter is active, not to the click itself.
            btnFilter.IsChecked = HasFilter;

            var filter = new FilterPatientsDialog(_filter, ageCorrect, employRelative);
            filter.Owner = Window.GetWindow(this);
            filter.ShowDialog();

            // The dialog's Filter is taken whatever the dialog result; HasFilter treats a null
            // value as no filter.
            _filter = filter.Filter;
            btnFilter.IsChecked = HasFilter;
            await RefreshPatients();
        }

        private void BtnRemoveCompany_Click(object sender, RoutedEventArgs e)
        {
            var c = dgCompanies.SelectedItem as Company;
            if (c == null) return;

            // The host window must be a MetroWindow for this cast; only an affirmative answer goes
            // on to the deletion.
            if (DialogManager.ShowModalMessageExternal((MetroWindow)Window.GetWindow(this), "Confirm", "Confirm deletion of company '" + c.Name + "'",
                    MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegative) ==
                MessageDialogResult.Negative) return;

            // RemoveCompany is async void, so this handler returns before the deletion finishes.
            RemoveCompany(dgCompanies.SelectedItem as Company);
        }

        private async void btnUpload_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                FileName = "",
                DefaultExt = ".csv",
                Filter = "CSV files (.csv)|*.csv"
            };

            // Display OpenFileDialog by calling ShowDialog method 
            var result = dlg.ShowDialog(Window.GetWindow(this));

            // ShowDialog returns a bool?; both false and null (cancelled) skip the upload.
            if (result == true)
            {
                pd = new ProgressDialog();
                pd.Owner = Window.GetWindow(this);
                pd.Show();

                // Progress<int> runs ReportProgress on the synchronization context captured here,
                // which is the UI thread.
                var progressIndicator = new Progress<int>(ReportProgress);

                pd.Hide();
                pd.Close();
                pd = null;
                
                // Clears both the box and the stored term so that the refresh shows the list
                // without a search.
                txtSearch.Text = "";
                _search = "";
                await RefreshPatients();
            }
        }


        private async void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private async void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Stores the typed text as the term used by later patient refreshes.
            _search = txtSearch.Text;
            await RefreshPatients();
        }

        private async void Button_Click_2(object sender, RoutedEventArgs e)
        {
           

        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
           
        }

        private async void Button_Click_4(object sender, RoutedEventArgs e)
        {
            // Stores the typed text as the term used by later company refreshes, including those
            // run on visibility changes.
            _searchCompanies = txtSearchCompany.Text;
            await  RefreshCompanies();
        }

        private async void buttonRemove_Click(object sender, RoutedEventArgs e)
        {
            var items = dgPatients.SelectedItems;
            // With nothing selected, no confirmation is shown.
            if (items.Count == 0) return;

            if (await DialogManager.ShowMessageAsync((MetroWindow)Window.GetWindow(this), "Confirm",
                    "Are you sure you wish to delete the selected patient(s) ?",
                    MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegative) ==
                MessageDialogResult.Negative) return;

            var patientIds = items.Cast<Patient>().Select(x => x.Id).ToList();

            txtSearch.Text = "";
            _search = "";
            dgPatients.SelectedItem = null;
            await RefreshPatients();
        }

        private void Company_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dg = sender as DataGrid;
            // ContainerFromElement finds the row around the clicked element; double-clicks on
            // headers or empty space find none and are ignored.
            if (!(ItemsControl.ContainerFromElement(dg, e.OriginalSource as DependencyObject) is DataGridRow)) return;

            if (dgCompanies.SelectedItem == null) return;
            this.EditCompany((dgCompanies.SelectedItem as Company).Id);
        }

        private void dgCompanies_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dg = sender as DataGrid;
            // Only double-clicks inside a row open the editor, and only with a selected company.
            if (!(ItemsControl.ContainerFromElement(dg, e.OriginalSource as DependencyObject) is DataGridRow)) return;

            if (dgCompanies.SelectedItem == null) return;
            this.EditCompany((dgCompanies.SelectedItem as Company).Id);
        }

        private void dgCompanies_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Enabling both buttons only while a row is selected guards the Company casts in their
            // handlers.
            BtnEditCompany.IsEnabled = dgCompanies.SelectedItem != null;
            BtnRemoveCompany.IsEnabled = dgCompanies.SelectedItem != null;
        }

        private void dgPatients_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dg = sender as DataGrid;
            if (!(ItemsControl.ContainerFromElement(dg, e.OriginalSource as DependencyObject) is DataGridRow)) return;

            // Raised before the selection check below, with whatever Patient
            // dgPatients_SelectionChanged last set.
            if (LinkClicked != null) LinkClicked(this, new PatientLink(Patient));


            // DoubleClickPatient fires only if it has a subscriber and a row is selected.
            if (DoubleClickPatient == null || dgPatients.SelectedItem == null) return;

            DoubleClickPatient(this);
        }

        private void dgPatients_Selected(object sender, RoutedEventArgs e)
        {
        }

        private void dgPatients_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Patient follows the selection; it becomes null when nothing is selected or the item
            // is not an IPatient.
            Patient = dgPatients.SelectedItem as IPatient;
        }

        /// <summary>
        /// A null Id opens the dialog on a new Company (add); otherwise the company is loaded with
        /// its details (edit). Only when the dialog returns true are the company and its removed
        /// items saved and the grid reloaded; on cancel nothing is written.
        /// </summary>
        private async void EditCompany(Guid? Id)
        {
            Company company = null;
            if (Id.HasValue)
                company = await CompanyService.GetCompanyAndDetails(Id.Value);
            else
                company = new Company();

            var dialog = new CompanyDetailsDialog(company);
            dialog.Owner = Window.GetWindow(this);
            var res = dialog.ShowDialog();
            if (res == true)
            {
                // Update company in the DB
                await CompanyService.SaveCompany(dialog.Company, dialog.RemovedItems);

                txtSearch.Text = "";

                // The null query reloads every company, not the current company search.
                dgCompanies.ItemsSource = await CompanyService.QueryForCompanies(null);
            }
        }

        private async Task RefreshCompanies()
        {
            // Uses the stored term, which is null until the first company search.
            dgCompanies.ItemsSource = await CompanyService.QueryForCompanies(_searchCompanies);
        }


        private async Task RefreshPatients()
        {
        }

        /// <summary>
        /// Deletes by Id and reloads the full list; any exception, whatever its cause, is reported
        /// as the company still having related patients.
        /// </summary>
        private async void RemoveCompany(Company c )
        {
            try
            {
                // Update company in the DB
                await CompanyService.DeleteCompany(c.Id);
                dgCompanies.ItemsSource =  await CompanyService.QueryForCompanies(null);

            }
            catch (Exception e)
            {
                await DialogManager.ShowMessageAsync((MetroWindow)Window.GetWindow(this), "Error", "Unable to delete company." +
                                                                                      "You cannot delete a company if there are patients that are related to it.",
                          MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative); 
            }
            
        }

        private void ReportProgress(int value)
        {
            pd.RecordNumber = value;
        }

        /// <summary>
        /// Builds the chain Home then DatabaseLink, with Home as its parent, and selects it so the
        /// bar shows that path.
        /// </summary>
        private void UpdateBreadcrumb()
        {
            IParent catGroupLink = new Home();

            catGroupLink = new DatabaseLink(catGroupLink);

            bcBar.SelectedItem = catGroupLink;
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged fires on both hiding and showing; the lists are reloaded only on
            // showing.
            if (IsVisible) Refresh();
        }
    }
}
