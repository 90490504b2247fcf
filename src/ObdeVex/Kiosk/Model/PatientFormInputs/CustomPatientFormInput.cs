/*
 * Patient form input for a custom field; its constructor presets the display name to
 * "CustomInput".
 */
using ObdeVex.Modules.Common.Attributes;

namespace ObdeVex.Kiosk.Model.PatientFormInputs
{
	[LocalizedDisplayName("CustomPatientFormInputDisplayName")]
	public class CustomPatientFormInput : BasePatientFormInput
	{
		public CustomPatientFormInput()
		{
			DisplayName = "CustomInput";
		}
	}
}
