/*
 * Holds the details shown in an information header: patient name and birth date, examiner,
 * conduction and calibration dates, product type, serial number and two phone types. It also holds
 * flags for calibration date visibility, device data availability and right-to-left layout. Each
 * settable property stores its value through Prism's SetProperty, which assigns the field and
 * raises PropertyChanged only when the new value differs. ArePhoneTypesKnown is not stored but
 * worked out on every read.
 */
using System;
using Prism.Mvvm;

namespace ObdeVex.Modules.Common.ViewModels {
	public class InformationHeaderViewModel : BindableBase {
		private DateTime calibrationDate;
		private bool calibrationDateVisibility;
		private DateTime conductionDate;
		private string examinerName;
		private bool isDeviceDataAvailable;
		private bool isRightToLeftFlowDirectionLanguageSet;
		private DateTime patientBirthDate;
		private string patientName;
		private string phoneType1;
		private string phoneType2;
		private string productType;
		private string serialNumber;

		/// <summary>
		/// True when PhoneType1 holds text; PhoneType2 plays no part, so a header with only
		/// PhoneType2 set still counts as unknown.
		/// </summary>
		public bool ArePhoneTypesKnown => !string.IsNullOrEmpty( PhoneType1 );
		
		public DateTime CalibrationDate {
			get => calibrationDate; set => SetProperty( ref calibrationDate, value );
		}

		public bool CalibrationDateVisibility {
			get => calibrationDateVisibility; set => SetProperty( ref calibrationDateVisibility, value );
		}

		public DateTime ConductionDate {
			get => conductionDate; set => SetProperty( ref conductionDate, value );
		}

		public string ExaminerName { get => examinerName; set => SetProperty( ref examinerName, value ); }

		public bool IsDeviceDataAvailable { get => isDeviceDataAvailable; set => SetProperty( ref isDeviceDataAvailable, value ); }

		public bool IsRightToLeftFlowDirectionLanguageSet {
			get => isRightToLeftFlowDirectionLanguageSet;
			set => SetProperty( ref isRightToLeftFlowDirectionLanguageSet, value );
		}

		public DateTime PatientBirthDate { get => patientBirthDate; set => SetProperty( ref patientBirthDate, value ); }
		
		public string PatientName { get => patientName; set => SetProperty( ref patientName, value ); }
		
		public string PhoneType1 { get => phoneType1; set => SetProperty( ref phoneType1, value ); }

		public string PhoneType2 { get => phoneType2; set => SetProperty( ref phoneType2, value ); }

		public string ProductType { get => productType; set => SetProperty( ref productType, value ); }

		public string SerialNumber { get => serialNumber; set => SetProperty( ref serialNumber, value ); }
	}
}
