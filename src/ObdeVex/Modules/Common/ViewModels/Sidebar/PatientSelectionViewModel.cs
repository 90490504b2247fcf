/*
 * Shows the selected patient's first name, surname and an id in the sidebar, and offers a command
 * that opens patient details or a patient selector. Each constructor takes the database from the
 * provider and copies the selected patient's data into bindable properties. It copies them again
 * whenever the database raises PatientChanged. The first constructor opens a details view for
 * standalone databases and the selector for CommonDB adapters. The second accepts only NOAH or
 * Atlas databases and only ever opens the selector. In both, the command's can-execute flag is a
 * local captured by the two lambdas.
 */
using Bralera.DataProvider;
using Bralera.DataProvider.CommonDB;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.I18nResources.Properties;
using ObdeVex.Modules.Common.Services;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.ComponentModel;

namespace ObdeVex.Modules.Common.ViewModels.Sidebar
{
    public class PatientSelectionViewModel : BindableBase
    {
        private IDatabase database;

        private string firstname;

        private string id;

        private string surname;

        public PatientSelectionViewModel(
            IDatabaseProvider databaseProvider,
            PatientDetailsPresenter patientDetailsPresenter)
        {
            // A null provider, or a provider whose Database is null, throws ArgumentNullException
            // at once, before any event subscription.
            this.database = databaseProvider?.Database ?? throw new ArgumentNullException(nameof(databaseProvider));

            this.SetPatientData();

            this.database.PatientChanged += this.DatabaseOnPatientChanged;

            // Shared by the action and the can-execute lambda; the action sets it to true for its
            // own duration and back to false at the end.
            bool openPatientCommandRuns = false;
            this.OpenPatientDetailsCommand = new DelegateCommand(
                () =>
                {
                    openPatientCommandRuns = true;
                    // Standalone databases get the details view. Other types open the selector
                    // only when the database is a CommonDBDatabaseAdapter, and otherwise nothing
                    // happens.
                    if (this.database.DatabaseType == DatabaseType.Standalone)
                    {
                        patientDetailsPresenter.PopPatientDetailsView();
                    }
                    else if (this.database is CommonDBDatabaseAdapter adapter)
                    {
                        adapter.ShowPatientSelector();
                    }
                    openPatientCommandRuns = false;
                },
                () => openPatientCommandRuns == false);
        }

        public PatientSelectionViewModel(
            IDatabaseProvider databaseProvider)
        {
            if (databaseProvider != null)
            {
                // The throw here covers a provider whose Database is null; a null provider skips
                // this whole block.
                this.database = databaseProvider?.Database ?? throw new ArgumentNullException(nameof(databaseProvider));

                // Rejects any database type other than NOAH or Atlas before subscribing to patient
                // changes.
                CheckForCommonDatabasese(this.database);

                this.database.PatientChanged += this.DatabaseOnPatientChanged;
            }

            this.SetPatientData();

            bool openPatientCommandRuns = false;
            this.OpenPatientDetailsCommand = new DelegateCommand(
                () =>
                {
                    if (this.database is CommonDBDatabaseAdapter adapter)
                    {
                        adapter.ShowPatientSelector();
                    }

                    openPatientCommandRuns = false;
                },
                () => openPatientCommandRuns == false);
        }

        /// <summary>
        /// Sets nothing up: the database, the names and the command all stay null.
        /// </summary>
        internal PatientSelectionViewModel()
        {
        }

        public string Firstname
        {
            get => this.firstname;
            set => this.SetProperty(ref this.firstname, value);
        }

        public string Id
        {
            get => this.id;
            set => this.SetProperty(ref this.id, value);
        }

        public System.Windows.Input.ICommand OpenPatientDetailsCommand { get; set; }

        public string Surname
        {
            get => this.surname;
            set => this.SetProperty(ref this.surname, value);
        }

        private static void CheckForCommonDatabasese(IDatabase database)
        {
            if (database.DatabaseType != DatabaseType.NOAH && database.DatabaseType != DatabaseType.Atlas)
            {
                throw new Exception(ObdeVex.ErrorMessages.Properties.Resources.This_constructor_should_not_be_call_for_databases_other_than_Noah_or_Atlas);
            }
        }

        /// <summary>
        /// Both patient arguments are ignored; the data is reread from database.SelectedPatient.
        /// </summary>
        private void DatabaseOnPatientChanged(
            IPatient arg1,
            IPatient arg2)
        {
            this.SetPatientData();
        }

        private void PatientOnPropertyChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FirstName")
            {
                this.Firstname = this.database.SelectedPatient.FirstName;
            }

            if (e.PropertyName == "LastName")
            {
                this.Surname = this.database.SelectedPatient.LastName;
            }

            this.SetPatientData();
        }

        private void SetPatientData()
        {
            // When no patient is selected, all three properties keep their previous values.
            var patient = this.database.SelectedPatient;
            if (patient != null)
            {
                // A patient without any name shows a localized placeholder; the id reads Unknown
                // only for the TaldeTec patient type.
                if (string.IsNullOrEmpty(patient.FirstName) && string.IsNullOrEmpty(patient.LastName))
                {
                    // Surname keeps its previous value in this branch; only the first name and id
                    // are replaced.
                    this.Firstname = ObdeVex.I18nResources.Properties.Resources.No_name;
                    this.Id = patient is Bralera.DataProvider.TaldeTec.Model.TaldeTecPatient ? ObdeVex.I18nResources.Properties.Resources.Unknown : string.Empty;
                }
                else
                {
                    this.Firstname = patient.FirstName;
                    this.Surname = patient.LastName;
                    // For a TaldeTecPatient, its Id is turned into text with ToString; every other
                    // patient type shows an empty id.
                    this.Id = patient is Bralera.DataProvider.TaldeTec.Model.TaldeTecPatient ? ((Bralera.DataProvider.TaldeTec.Model.TaldeTecPatient)patient).Id.ToString() : string.Empty;
                }
            }
        }
    }
}
