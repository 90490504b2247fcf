/*
 * Backs a patient details popup with three parts: a list of patients read from the store, an edit
 * form for the selected patient, and that patient's custom attribute values. Selecting a patient
 * maps its DTO to IPatient and copies each field into a bindable property, then loads the visible
 * custom attributes and the patient's values for them. Edits stay in these properties and in the
 * DTO's CustomAttributeValues until OK. OK looks the patient up again by id, writes the fields and
 * custom values back, and makes that patient the database's selected one. Adding, removing and
 * editing custom fields go through the factory and popups, and each list reload replaces the DTOs
 * with new ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Obdevex.Common.Popup;
using Bralera.DataProvider;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.DataTransferObjects.Patients;
using Bralera.DataProvider.Factories;
using Bralera.DataProvider.Resolvers;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Domain;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Common.Resources;
using ObdeVex.Modules.Common.ViewModels.Popups;
using AutoMapper;
using Prism.Commands;
using CorityAPI.Integration.Module;
using Gender = ObdeVex.Domain.Gender;

namespace ObdeVex.Modules.Common.ViewModels {
	public class PatientsDetailsViewModel : PopupBindableBase {
		private readonly ICustomAttributeReader customAttributeReader;
		private readonly ICustomAttributeValueFactory customAttributeValueFactory;
		private readonly ICustomAttributeValueReader customAttributeValueReader;
		private readonly ICustomAttributeValueUpdater customAttributeValueUpdater;
		private readonly IDatabase database;
		private readonly IMapper mapper;
		private readonly IPatientDeleter patientDeleter;
		private readonly IPatientFactory patientFactory;
		private readonly IPatientReader patientReader;
		private readonly IPatientUpdater patientUpdater;
		private readonly IPopupController popupController;
		/// <summary>
		/// Built once in the constructor and handed to the removal confirmation popup.
		/// </summary>
		private readonly Action removePatientAction;
		private string address;
		private string apartmentNumber;
		private string city;
		private string country;
		private DateTime? dateOfBirth;
		private string email;
		private string firstName;
		private Gender gender;
		private bool isUserAdmin;
		private string lastName;
		private string middleName;
		private string mobile;
		private string nhsNumber;
		private ObservableCollection<PatientCustomDataItem> patientCustomData;
		private string patientNumber;
		private string phone;
		private SelectingPatientDTO selectedPatient;
		private Title title;
		private string zipCode;
		/// <summary>
		/// Cleared and refilled in place by RefreshCollection, so the collection object itself
		/// never changes.
		/// </summary>
		public ObservableCollection<SelectingPatientDTO> Patients { get; private set; } = new ObservableCollection<SelectingPatientDTO>();

		public PatientsDetailsViewModel( IDatabaseProvider databaseProvider, IPatientUpdater patientUpdater, IPatientReader patientReader,
		                                 IPatientDeleter              patientDeleter, IPatientFactory            patientFactory,
		                                 IMapper                      mapper,         IPopupController           popupController,
		                                 ICustomAttributeCreator      customAttributeCreator,
		                                 ICustomAttributeReader       customAttributeReader,
		                                 ICustomAttributeUpdater      customAttributeUpdater,
		                                 ICustomAttributeValueUpdater customAttributeValueUpdater,
		                                 ICustomAttributeValueFactory customAttributeValueFactory,
		                                 ICustomAttributeValueReader  customAttributeValueReader ) {
			// The core services are required and throw ArgumentNullException when missing; the
			// custom attribute services are stored as given, even when null.
			database                    = databaseProvider?.Database ?? throw new ArgumentNullException( nameof( databaseProvider ) );
			this.patientUpdater         = patientUpdater ?? throw new ArgumentNullException( nameof( patientUpdater ) );
			this.patientReader          = patientReader ?? throw new ArgumentNullException( nameof( patientReader ) );
			this.patientDeleter         = patientDeleter ?? throw new ArgumentNullException( nameof( patientDeleter ) );
			this.patientFactory         = patientFactory ?? throw new ArgumentNullException( nameof( patientFactory ) );
			this.mapper                 = mapper ?? throw new ArgumentNullException( nameof( mapper ) );
			this.popupController        = popupController ?? throw new ArgumentNullException( nameof( popupController ) );
			this.customAttributeReader  = customAttributeReader;
			this.popupController        = popupController;
			this.customAttributeValueUpdater   = customAttributeValueUpdater;
			this.customAttributeValueFactory   = customAttributeValueFactory;
			this.customAttributeValueReader    = customAttributeValueReader;
			
			// Commands and the list must exist before SelectedPatient is assigned below, because
			// that assignment runs SetFields.
			InitializeCommands();
			RefreshCollection();

			// After a removal the list is reloaded and the first remaining patient is selected
			// and marked, since the removed one can no longer be selected; an empty list leaves
			// nothing selected or marked.
			removePatientAction = () => {
				RefreshCollection();
				var first = Patients.FirstOrDefault();
				SelectedPatient = first;

				if( first != null ) {
					first.IsSelected = true;
				}
			};

			// Assigning the mapped DTO of the database's current patient fills the form through
			// SetFields; the new DTO is marked selected itself.
			SelectedPatient            = mapper.Map<SelectingPatientDTO>( database.SelectedPatient );
			SelectedPatient.IsSelected = true;
			// The list entry equal by == to that DTO is marked as well, so the list shows the same
			// selection.
			var selectedFirst = Patients.Where( x => x == SelectedPatient ).FirstOrDefault();
			
			if( selectedFirst != null ) {
				selectedFirst.IsSelected = true;
			}
			
			IsUserAdmin = database.IsSelectedUserAdmin();

			// The editor popup gets this view model plus the services that create, read and update
			// attribute definitions.
			EditCustomDataFields = new DelegateCommand(
				() => {
					popupController.Pop( new EditPatientCustomDataFieldsViewModel( 
						this, popupController,
						customAttributeCreator, 
						customAttributeReader,
						customAttributeUpdater ) );
				} );
		}
		public ICommand AddNewCommand { get; set; }

		public string Address {
			get => address;
			set => SetProperty( ref address, value );
		}

		public string ApartmentNumber {
			get => apartmentNumber;
			set => SetProperty( ref apartmentNumber, value );
		}

		public ICommand CancelCommand { get; set; }

		public string City {
			get => city;
			set => SetProperty( ref city, value );
		}

		public string Country {
			get => country;
			set => SetProperty( ref country, value );
		}

		public DateTime? DateOfBirth {
			get => dateOfBirth;
			set => SetProperty( ref dateOfBirth, value );
		}

		public ICommand EditCustomDataFields { get; set; }

		public string Email {
			get => email;
			set => SetProperty( ref email, value );
		}

		public string FirstName {
			get => firstName;
			set => SetProperty( ref firstName, value );
		}

		public Gender Gender {
			get => gender;
			set => SetProperty( ref gender, value );
		}

		public bool IsUserAdmin {
			get => isUserAdmin;
			set => SetProperty( ref isUserAdmin, value );
		}

		public string LastName {
			get => lastName;
			set => SetProperty( ref lastName, value );
		}

		public string MiddleName {
			get => middleName;
			set => SetProperty( ref middleName, value );
		}

		public string Mobile {
			get => mobile;
			set => SetProperty( ref mobile, value );
		}

		public string NhsNumber {
			get => nhsNumber;
			set => SetProperty( ref nhsNumber, value );
		}

		public ICommand OkCommand { get; set; }

		/// <summary>
		/// Replaced on every SetFields; each item's ValueChanged feeds
		/// PatientCustomData_ValueChanged.
		/// </summary>
		public ObservableCollection<PatientCustomDataItem> PatientCustomData { 
			get => patientCustomData;
			private set => SetProperty( ref patientCustomData, value );
		}

		public string PatientNumber {
			get => patientNumber;
			set => SetProperty( ref patientNumber, value );
		}

		public string Phone {
			get => phone;
			set => SetProperty( ref phone, value );
		}

		public ICommand RemovePatientCommand { get; set; }

		public SelectingPatientDTO SelectedPatient {
			get => selectedPatient;
			set {
				// SetFields runs only when SetProperty reports a change, so assigning the same
				// object again does not reload the form.
				if( SetProperty( ref selectedPatient, value ) ) {
					SetFields();
				}
			}
		}

		public ICommand SelectPatientCommand { get; set; }

		public Title Title {
			get => title;
			set => SetProperty( ref title, value );
		}

		public string ZipCode {
			get => zipCode;
			set => SetProperty( ref zipCode, value );
		}

		/// <summary>
		/// A close request writes nothing back; only OkCommand saves.
		/// </summary>
		public override void PopupCloseRequested() {}
		protected PatientsDetailsViewModel() { }

		private void GetCustomDataAttributes() {
			// Only attributes marked Visible become form items, each keeping its Name and Id.
			ICustomAttribute[ ] attributes = customAttributeReader?
				.Get( a => a.Visible );

			PatientCustomData = new ObservableCollection<PatientCustomDataItem>(
				attributes?.Select( a => new PatientCustomDataItem { Name = a.Name, Id = a.Id } ).ToArray() );

			// The patient's stored values are read again into its DTO, replacing any list it held
			// before.
			SelectedPatient.CustomAttributeValues = customAttributeValueReader.Get( SelectedPatient.DatabasePatient ).ToList();
			
			foreach( var pcd in PatientCustomData ) {
				pcd.ValueChanged += PatientCustomData_ValueChanged;

				if( SelectedPatient?.CustomAttributeValues != null ) {
					// Items without a stored value keep their default; SingleOrDefault throws if
					// two stored values share one attribute id.
					if( SelectedPatient.CustomAttributeValues.Any( x => x.AttributeId == pcd.Id ) ) {
						pcd.Value = SelectedPatient.CustomAttributeValues.SingleOrDefault( x => x.AttributeId == pcd.Id ).Value;
					}
				}
			}
		}

		private void InitializeCommands() {
			OkCommand       = new DelegateCommand( OnOkExecuted );
			CancelCommand   = new DelegateCommand( () => ClosePopup() );
			SelectPatientCommand = new DelegateCommand<SelectingPatientDTO>(
				param => {
					// A null parameter is ignored; otherwise every entry is unmarked first, so
					// only the chosen one stays marked.
					if( param != null ) {
						UnselectPatients();
						SelectedPatient            = param;
						SelectedPatient.IsSelected = true;
					}
				} );

			AddNewCommand = new DelegateCommand(
				() => {
					// The default patient is written to the store and shows up only after the
					// reload; the selection stays on the previous patient, whose new list entry is
					// marked again when == matches.
					patientFactory.CreateDefaultPatient();
					RefreshCollection();
					var selectedFirst = Patients.Where( x => x == SelectedPatient ).FirstOrDefault();
			
					if( selectedFirst != null ) {
						selectedFirst.IsSelected = true;
					}
				} );

			RemovePatientCommand = new DelegateCommand( OpenPopupToConfirmRemovingPatient );
		}

		private void OpenPopupToConfirmRemovingPatient() {
			// The selected DTO is mapped to the store's patient type; a null mapping opens no
			// popup.
			var mappedAutoPatient = mapper.Map<TaldeTecPatient>(selectedPatient);
			if (mappedAutoPatient != null) {
				// The popup gets the deleter and the action that reloads the list and selects its
				// first patient.
				popupController.Pop(new ConfirmRemovingPatientPopupViewModel(this, popupController, patientDeleter, removePatientAction, mappedAutoPatient));
			}
		}


		private void PatientCustomData_ValueChanged( int id, string name, string value ) {
			// Changes only touch the DTO's in-memory list; nothing reaches the store until OK.
			if( selectedPatient.CustomAttributeValues.Any( x => x.AttributeId == id ) ) {
				selectedPatient.CustomAttributeValues.SingleOrDefault( x => x.AttributeId == id ).Value = value;
			} else {
				// With no value yet for this attribute, a new one is made from its definition; an
				// id that matches no attribute adds nothing.
				ICustomAttribute[ ] attributes = customAttributeReader?
					.Get( a => a.Id == id );

				if( attributes.Any() ) {
					SelectedPatient.CustomAttributeValues.Add(
						customAttributeValueFactory.Create(
							SelectedPatient.DatabasePatient,
							attributes.FirstOrDefault(),
							value ) );
				}
			}
		}

		private void RefreshCollection() {
			Patients.Clear();
			// Reads every patient without a filter and maps them to new DTOs, so DTO references
			// held earlier are no longer in the list.
			var patient = patientReader.Get();
			var mapped  = mapper.Map<IEnumerable<SelectingPatientDTO>>( patient );
			Patients.AddRange( mapped );
		}

		private void SaveUpdatedPatientData( IPatient patient ) {
			// Title.None is stored as an empty string so SetFields, whose Enum.TryParse fails on
			// it, sets Title back to Title.None.
			patient.Title         = Title.Equals( Title.None ) ? string.Empty : Title.ToString();
			patient.FirstName     = FirstName;
			patient.Middlename    = MiddleName;
			patient.LastName      = LastName;

			// A cleared date is stored as default(DateTime), the same value SetFields reads as
			// unknown.
			if( DateOfBirth.HasValue ) {
				patient.BirthDate = DateOfBirth.Value;
			} else {
				patient.BirthDate = default( DateTime );
			}

			patient.Email         = Email;
			patient.Phone         = Phone;
			patient.Mobile        = Mobile;
			// GenderResolver converts the form's Gender to the store's form here, and SetFields
			// converts it back.
			patient.Gender        = GenderResolver.Resolve( Gender );
			patient.PatientNo     = PatientNumber;
			patient.InsuranceNumber = NhsNumber;
			patient.Address     = Address;
			patient.Address2    = ApartmentNumber;
			patient.City        = City;
			patient.Country     = Country;
			patient.ZipCode     = ZipCode;

			// Custom values are written before the patient; a null updater skips them.
			customAttributeValueUpdater?.Update( SelectedPatient.CustomAttributeValues.ToArray() );

			patientUpdater.Update( patient );
		}

		private void SetFields() {
			// The form is filled from a mapped IPatient rather than from the DTO; if the mapping
			// yields null, the fields keep their previous values.
			var patient = mapper.Map<IPatient>( SelectedPatient );

			if( patient == null ) {
				return;
			}

			// A title that does not parse is shown as Title.None.
			if( Enum.TryParse<Title>( patient.Title, out var res ) ) {
				Title = res;
			} else {
				Title = Title.None;
			}

			FirstName     = patient.FirstName;
			MiddleName    = patient.Middlename;
			LastName      = patient.LastName;
			// An unknown birth date is shown as empty, so saving keeps it unknown.
			DateOfBirth   = patient.BirthDate == default( DateTime ) ? (DateTime?) null : patient.BirthDate;
			Email         = patient.Email;
			Phone         = patient.Phone;
			Mobile        = patient.Mobile;
			Gender        = GenderResolver.Resolve( patient.Gender );
			PatientNumber = patient.PatientNo;
			NhsNumber     = patient.InsuranceNumber;
			Address       = patient.Address;
			ApartmentNumber = patient.Address2;
			City            = patient.City;
			Country         = patient.Country;
			ZipCode         = patient.ZipCode;

			// Custom data loads last, after the form fields match the new selection.
			GetCustomDataAttributes();
		}

		private void UnselectPatients() {
			foreach( var patient in Patients ) {
				patient.IsSelected = false;
			}
		}

		private void OnOkExecuted() {
			if( selectedPatient != null ) {
				// The stored patient is found by its database id; the list holds copies of the
				// patients, which are never the stored objects themselves.
				int selectedPatientId = SelectedPatient.Id;
				// Exactly one match is required; zero or several matches save nothing.
				var patient = patientReader.Get( x => x.Id == selectedPatientId );

				if( patient != null && patient.Length == 1 ) {
					SaveUpdatedPatientData( patient[ 0 ] );
					// The saved object becomes the database's selected patient.
					database.SelectedPatient = patient[ 0 ];
				}
			}
			// The popup closes whether or not anything was saved.
			ClosePopup();
		}
	}
}
