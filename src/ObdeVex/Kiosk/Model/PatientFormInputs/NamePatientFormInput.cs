/*
 * Patient form input for a name field; its constructor presets the display name to "Name".
 */
using ObdeVex.Modules.Common.Attributes;

namespace ObdeVex.Kiosk.Model.PatientFormInputs
{
	[LocalizedDisplayName("NamePatientFormInputDisplayName")]
	public class NamePatientFormInput : BasePatientFormInput
	{
		public NamePatientFormInput()
		{
			DisplayName = "Name";
		}
	}
}
