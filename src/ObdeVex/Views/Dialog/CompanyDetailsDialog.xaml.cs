/*
 * Modal window for editing a Company along with its departments and sites, bound to itself through
 * DataContext and INotifyPropertyChanged. The add and remove buttons change the company's
 * Departments and Sites collections and set or clear each child's Company back-reference. Removed
 * children are collected in RemovedItems, and each add or remove selects the affected child,
 * raises Company and refreshes the list's default view. OK and Cancel set DialogResult and close
 * the window. Text boxes run their text through ValidationTools.RestrictTextBox, each with a regex
 * character class.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ObdeVex.Domain;
using ObdeVex.Modules.Common.Tools;

namespace ObdeVex.Views.Dialog
{
    /// <summary>
    ///     Interaction logic for CompanyDetailsDialog.xaml
    /// </summary>
    public partial class CompanyDetailsDialog : MahApps.Metro.Controls.MetroWindow, INotifyPropertyChanged
    {
        private Company _company;
        private Department _department;
        private Site _site;

        public CompanyDetailsDialog()
        {
            DataContext = this;

            InitializeComponent();
        }

        public CompanyDetailsDialog(Company c)
        {
            // Company is assigned before InitializeComponent, so the bindings read the given
            // company when they are created.
            DataContext = this;

            Company = c;

            InitializeComponent();
        }

        /// <summary>
        /// A company without an address gets an empty Address here, so the address fields always
        /// bind to an object.
        /// </summary>
        public Company Company { get { return _company; } set { _company = value; if (_company != null && _company.Address == null) _company.Address = new Address(); OnPropertyChanged("Company"); } }
        public Department Department { get { return _department; } set { _department = value; OnPropertyChanged("Department"); } }
        /// <summary>
        /// A non-null site without an address gets an empty one before notification.
        /// </summary>
        public Site Site { get { return _site; } set { _site = value; if (_site != null && _site.Address == null) _site.Address = new Address(); OnPropertyChanged("Site"); OnPropertyChanged("Sites"); } }
        /// <summary>
        /// This is null until a Company is set; the Site setter raises it again so bindings read it
        /// anew.
        /// </summary>
        public ICollection<Site> Sites { get { if (Company == null) return null; return Company.Sites; } }
        /// <summary>
        /// Holds every department and site taken out by the remove buttons, after its Company
        /// reference has been cleared.
        /// </summary>
        public List<Item> RemovedItems = new List<Item>();

        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region Address Events

        #region Delete Buttons
        private void btnRemoveAddress_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region Add Buttons
        private void btnAddDepartment_Click(object sender, RoutedEventArgs e)
        {
            // Company must be set before this runs, because its Departments collection is used
            // directly; the new department becomes the selection.
            var temp = new Department();
            temp.Company = Company;
            Company.Departments.Add(temp);
            Department = temp;
            OnPropertyChanged("Company");
            // The list's default view is refreshed so the new entry shows up.
            CollectionViewSource.GetDefaultView(lbDepartments.ItemsSource).Refresh();
        }

        private void btnAddSite_Click(object sender, RoutedEventArgs e)
        {
            // A new site starts with the name "New Site" and, through the Site setter, an empty
            // Address.
            var temp = new Site { Name = "New Site" };
            temp.Company = Company;
            Company.Sites.Add(temp);
            Site = temp;
            OnPropertyChanged("Company");
            CollectionViewSource.GetDefaultView(lbSites.ItemsSource).Refresh();
        }
        #endregion
        #endregion

        #region Dialog buttons
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The caller's ShowDialog gets false, and any edits already made to the bound Company
            // stay in place.
            DialogResult = false;
            Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
        #endregion

        private void btnRemoveDepartment_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens when no department is selected.
            if (Department == null)
                return;
            
            // Department is still read here before being set to null, so the removal, the cleared
            // back-reference and the RemovedItems entry all act on the same object.
            Company.Departments.Remove(Department);
            Department.Company = null;
            RemovedItems.Add(Department);
            Department = null;
            OnPropertyChanged("Company");
            CollectionViewSource.GetDefaultView(lbDepartments.ItemsSource).Refresh();
        }

        private void btnRemoveSite_Click(object sender, RoutedEventArgs e)
        {
            if (Site == null)
                return;
            Company.Sites.Remove(Site);
            Site.Company= null;
            RemovedItems.Add(Site);
            Site = null;
            OnPropertyChanged("Company");
            // The list is bound again to Company.Sites before its view is refreshed.
            lbSites.ItemsSource =  Company.Sites;
            CollectionViewSource.GetDefaultView(lbSites.ItemsSource).Refresh();
        }

        private void lbDepartments_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Remove is enabled only while a department is selected in the list.
            btnRemoveDepartment.IsEnabled = lbDepartments.SelectedItem != null;
        }

        private void lbSites_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnRemoveSite.IsEnabled = lbSites.SelectedItem != null;
        }

        private void TextBox1_SelectionChanged_Restrict_Extended(object sender, RoutedEventArgs e)
        {
            // The pattern matches any character other than letters, digits, space, hyphen,
            // underscore, dot, double quote and single quote.
            ValidationTools.RestrictTextBox((TextBox)sender, @"[^0-9A-Za-z \-_\.\""\']");
        }

        private void TextBox1_SelectionChanged_Restrict_Normal(object sender, RoutedEventArgs e)
        {
            // Here the allowed set is letters, space, hyphen, underscore and dot, with no digits
            // or quotes.
            ValidationTools.RestrictTextBox((TextBox)sender, @"[^A-Za-z \-_\.]");
        }

        private void TextBox1_SelectionChanged_Restrict_Numeric(object sender, RoutedEventArgs e)
        {
            // Only digits and spaces are outside this pattern.
            ValidationTools.RestrictTextBox((TextBox)sender, @"[^0-9 ]");
        }
    }
}
