/*
 * Common base for patient form inputs, holding only a settable display name.
 */
namespace ObdeVex.Kiosk.Model.PatientFormInputs
{
	public abstract class BasePatientFormInput
	{
		public string DisplayName { get; set; }

		protected BasePatientFormInput()
		{
		}
	}
}
