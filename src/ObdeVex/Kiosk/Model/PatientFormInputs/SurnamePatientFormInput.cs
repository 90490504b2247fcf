/*
 * Patient form input for a surname field; its constructor presets the display name to "Surname".
 */
using ObdeVex.Modules.Common.Attributes;

namespace ObdeVex.Kiosk.Model.PatientFormInputs
{
	[LocalizedDisplayName("SurnamePatientFormInputDisplayName")]
	public class SurnamePatientFormInput : BasePatientFormInput
	{
		public SurnamePatientFormInput()
		{
			DisplayName = "Surname";
		}
	}
}
