/*
 * Runs a window for editing a PatientFilter: the constructor takes a filter and two flags, sets
 * the category check boxes and an employment-date radio button from it, and the handlers write the
 * user's choices back into that same filter object. Each category check box maps to a fixed (type,
 * value) pair; InitCat reads these pairs and UpdateCat rebuilds them on each click. Picking an
 * organisation sets the filter's employment organisation and raises notifications so Company and
 * Departments are read again, which starts an asynchronous department load. The employment date is
 * written into the filter only when OK is pressed.
 */
using ObdeVex.Domain;
using ObdeVex.Model;
using ObdeVex.Model.Filter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using WpfRxControls;
using ObdeVex.Modules.Common.Views.Reactive;
using ObdeVex.Modules.Common.Tools;
using MahApps.Metro.Controls;

namespace ObdeVex.Modules.Common.Views.Dialog
{
    /// <summary>
    /// Interaction logic for FilterPatientsDialog.xaml
    /// </summary>
    public partial class FilterPatientsDialog : MetroWindow, INotifyPropertyChanged
    {
        private PatientFilter _filter = new PatientFilter();
        private IAutoCompleteQuerySource currentAutoCompleteQuerySource;
        /// <summary>
        /// Together with baselineEmploymentRelative, this flag only shifts the categorisation type
        /// used for the STS check box; see STSType.
        /// </summary>
        private bool doAgeCorrection = false;
        private bool baselineEmploymentRelative = false;

        public FilterPatientsDialog()
        {
            // DataContext is set before InitializeComponent, so the XAML bindings resolve against
            // this window's own properties.
            DataContext = this;

            currentAutoCompleteQuerySource = new OrganisationQuerySource();
            InitializeComponent();
            InitCat();
        }
        public FilterPatientsDialog(PatientFilter _filter, bool ageCorrect, bool employRelative)
        {
            // The caller's filter object is kept, not copied, so the handlers edit the caller's
            // instance directly.
            this._filter = _filter;
            doAgeCorrection = ageCorrect;
            baselineEmploymentRelative = employRelative;
            DataContext = this;
            currentAutoCompleteQuerySource = new OrganisationQuerySource();
            InitializeComponent();
            InitCat();

            var when = _filter?.Employment?.When;

            // This maps the stored date back to a radio button, the reverse of btnOK_Click. Null
            // means ever, and today's date means current. Any other date means "at" with that
            // date. A filter saved as current on an earlier day therefore reopens as "at" with
            // that day's date.
            if (!when.HasValue)
            {
                empEver.IsChecked = true;
            }
            else if (when == DateTime.Today)
            {
                empCurrent.IsChecked = true;
            }
            else
            {
                empAt.IsChecked = true;
                dtWhen.SelectedDate = when;
            }
        }
        public AutoCompleteQueryResultProvider AutoCompleteQueryResultProvider
        {
            // A new provider is built on each read, wrapping the query function of the current
            // source.
            get { return new AutoCompleteQueryResultProvider(currentAutoCompleteQuerySource.QueryResultFunction); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public Company Company
        {
            get
            {
                // A Site yields its owning Company. Any other organisation type yields null, which
                // also makes Departments empty.
                if (Filter.Employment.Organisation == null)
                {
                    return null;
                }
                var p_Organisation = Filter.Employment.Organisation;
                if (p_Organisation is Company)
                {
                    return (Company)p_Organisation;
                }
                else if (p_Organisation is Site)
                {
                    return ((Site)p_Organisation).Company;
                }
                return null;
            }
        }
        private Company _departmentsCompany;
        private ICollection<Department> _departments = new List<Department>();

        /// <summary>
        /// With no company this returns an empty list, not null. A new company starts a load from
        /// the service and gives an empty list until the load completes and notifies.
        /// </summary>
        public ICollection<Department> Departments
        {
            get
            {
                if (Company == null)
                {
                    return new List<Department>();
                }

                // The reference check starts a load only when the resolved company changes.
                // Repeated binding reads return the cached list without going back to the service.
                if (!ReferenceEquals(_departmentsCompany, Company))
                {
                    _departmentsCompany = Company;
                    _departments = new List<Department>();
                    LoadDepartments(_departmentsCompany);
                }
                return _departments;
            }
        }

        private async void LoadDepartments(Company company)
        {
            try
            {
                var details = await ServiceLocator.Instance.CompanyService.GetCompanyAndDetails(company.Id);
                // If the organisation changed while awaiting, _departmentsCompany no longer
                // matches, so stale results are dropped and the newer load wins.
                if (!ReferenceEquals(_departmentsCompany, company))
                {
                    return;
                }
                _departments = details.Departments;
                // This notification makes bindings read Departments again and pick up the loaded
                // list.
                OnPropertyChanged("Departments");
            }
            catch (Exception)
            {
            }
        }

        public PatientFilter Filter
        {
            get {
                if (_filter == null)
                {
                    return null;
                }
                return _filter; 
            }
            set {
                _filter = value;
                OnPropertyChanged("Filter");
            }
        }

        public IEnumerable<Gender> Genders
        {
            get
            {
                return new Gender[] { Gender.NotSpecified, Gender.Male, Gender.Female };
            }
        }
        /// <summary>
        /// Base type 8 plus 1 for age correction plus 2 for baseline-relative employment. For
        /// example, both flags set gives 11, and only age correction gives 9.
        /// </summary>
        private int STSType
        {
            get
            {
                int type = 8;
                if (doAgeCorrection)
                {
                    type += 1;
                }
                if (baselineEmploymentRelative)
                {
                    type += 2;
                }
                return type;
            }
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Replacing Filter raises a notification so bindings move to the fresh filter. InitCat
            // then sets the boxes from its categorisations.
            Filter = new PatientFilter();
            OrganisationAutoComplete.SelectedToken = null;
            empCurrent.IsChecked = true;
            InitCat();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            if (_filter.Employment != null)
            {
                if (empCurrent.IsChecked == true)
                {
                    // "Current" is stored as today's date at the moment OK is pressed, not as a
                    // moving value.
                    _filter.Employment.When = DateTime.Today;
                }
                if (empEver.IsChecked == true)
                {
                    _filter.Employment.When = null;
                }
                if (empAt.IsChecked == true)
                {
                    _filter.Employment.When = dtWhen.SelectedDate;
                }
            }
            Close();
        }

        private void checkBox1_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void checkBox1_Click(object sender, RoutedEventArgs e)
        {
            UpdateCat();
        }
        private bool HasFilter(int type, int value)
        {
            // This is a linear scan for one exact (type, value) pair. Its pairs must match those
            // written by UpdateCat, or a saved box will not re-tick.
            foreach (var i in _filter.Categorisation.Categorisations)
            {
                if (i.CategorisationType == type && i.CategorisationValue == value)
                {
                    return true;
                }
            }
            return false;
        }
        private void InitCat()
        {
            checkBox1.IsChecked = HasFilter(1, 1);
            checkBox2.IsChecked = HasFilter(1, 2);
            checkBox3.IsChecked = HasFilter(1, 3);
            checkBox4.IsChecked = HasFilter(2, 4);
            checkBox4NoData.IsChecked = HasFilter(2, 0);
            checkBoxU.IsChecked = HasFilter(3, 1);
            checkBoxDataIncomplete.IsChecked = HasFilter(4, 0);
            checkBoxNIHL.IsChecked = HasFilter(12, 1);

            // The STS pair uses the STSType computed now. A stored entry of type 11 leaves the box
            // unticked when the flags give 9.
            checkBoxSTS.IsChecked = HasFilter(STSType, 1);

            // Init tts labels
            var t1 = Properties.Settings.Default.T1;
            // The T1 to T3 settings replace the label text only when they are non-empty. Otherwise
            // the XAML text stays.
            var t2 = Properties.Settings.Default.T2;
            var t3 = Properties.Settings.Default.T3;
            if (!string.IsNullOrEmpty(t1))
            {
                tT1.Content = t1;
            }
            if (!string.IsNullOrEmpty(t2))
            {
                tT2.Content = t2;
            }
            if (!string.IsNullOrEmpty(t3))
            {
                tT3.Content = t3;
            }
        }

        private void MetroWindow_Initialized(object sender, EventArgs e)
        {

        }

        private void OrganisationAutoComplete_Loaded(object sender, RoutedEventArgs e)
        {
            // This restores the autocomplete token from an existing filter, so a reopened dialog
            // shows the saved organisation.
            if (_filter?.Employment?.Organisation != null)
            {
                var autoCompleteResult = new AutoCompleteQueryResult(_filter.Employment.Organisation);
                OrganisationAutoComplete.SelectedToken = autoCompleteResult;
            }
        }

        private void OrganisationAutoComplete_TokenChanged(object sender, IAutoCompleteQueryResult token)
        {
            if (token == null)
            {
                Filter.Employment.Organisation = null;
            }
            else
            {
                AutoCompleteQueryResult autocomp = (AutoCompleteQueryResult)token;
                // A site takes precedence over its organisation when the result carries one.
                if (autocomp.Site != null)
                {
                    Filter.Employment.Organisation = autocomp.Site;
                }
                else
                {
                    Filter.Employment.Organisation = autocomp.Organisation;
                }
            }
            // The department is cleared because it belonged to the previous organisation. The two
            // notifications make Departments load the new company's list.
            Filter.Employment.Department = null;
            OnPropertyChanged("Company");
            OnPropertyChanged("Departments");
        }

        private void TabItem_Initialized(object sender, EventArgs e)
        {

        }

        private void TextBox1_SelectionChanged_Restrict_Normal(object sender, RoutedEventArgs e)
        {
            // The pattern matches any character other than ASCII letters, space, hyphen,
            // underscore and dot.
            ValidationTools.RestrictTextBox(((TextBox)sender), @"[^A-Za-z \-_\.]");
        }

        private void UpdateCat()
        {
            // The list is cleared and refilled from all check boxes on every click, so it always
            // mirrors the current box states.
            _filter.Categorisation.Categorisations.Clear();
            try
            {
                if (checkBox1.IsChecked.Value)
                {
                    _filter.Categorisation.Categorisations.Add(new Categorisation() { CategorisationType = 1, CategorisationValue = 1 });
                }
                if (checkBox2.IsChecked.Value)
                {
                    _filter.Categorisation.Categorisations.Add(new Categorisation() { CategorisationType = 1, CategorisationValue = 2 });
                }
                if (checkBox3.IsChecked.Value)
                {
                    _filter.Categorisation.Categorisations.Add(new Categorisation() { CategorisationType = 1, CategorisationValue = 3 });
                }
                if (checkBox4.IsChecked.Value)
                {
                    _filter.Categorisation.Categorisations.Add(new Categorisation() { CategorisationType = 2, CategorisationValue = 4 });
                }
                if (checkBox4NoData.IsChecked.Value)
                {
                    _filter.Categorisation.Categorisations.Add(new Categorisation() { CategorisationType = 2, CategorisationValue = 0 });
                }
                if (checkBoxU.IsChecked.Value)
                {
                    _filter.Categorisation.Categorisations.Add(new Categorisation() { CategorisationType = 3, CategorisationValue = 1 });
                }
                if (checkBoxDataIncomplete.IsChecked.Value)
                {
                    _filter.Categorisation.Categorisations.Add(new Categorisation() { CategorisationType = 4, CategorisationValue = 0 });
                }
                if (checkBoxNIHL.IsChecked.Value)
                {
                    _filter.Categorisation.Categorisations.Add(new Categorisation() { CategorisationType = 12, CategorisationValue = 1 });
                }
                if (checkBoxSTS.IsChecked.Value)
                {
                    _filter.Categorisation.Categorisations.Add(new Categorisation() { CategorisationType = STSType, CategorisationValue = 1 });
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
