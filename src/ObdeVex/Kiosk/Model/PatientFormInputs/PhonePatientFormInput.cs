/*
 * Patient form input for a phone field; its constructor presets the display name to "Phone".
 */
using ObdeVex.Modules.Common.Attributes;

namespace ObdeVex.Kiosk.Model.PatientFormInputs
{
	[LocalizedDisplayName("PhonePatientFormInputDisplayName")]
	public class PhonePatientFormInput : BasePatientFormInput
	{
		public PhonePatientFormInput()
		{
			DisplayName = "Phone";
		}
	}
}
