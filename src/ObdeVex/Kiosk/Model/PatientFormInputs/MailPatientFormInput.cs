/*
 * Patient form input for an e-mail address. Its constructor presets the display name and takes the
 * confirm text from the localized resources. The Editor attribute on HelpMessage makes the
 * property grid edit it with the multiline text box editor.
 */
using ObdeVex.Modules.Common.Attributes;
using ObdeVex.Modules.KioskEditor.Views.CustomPropertyGridEditors;
using System.ComponentModel;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.Kiosk.Model.PatientFormInputs
{
	[LocalizedDisplayName("MailPatientFormInputDisplayName")]
	public class MailPatientFormInput : BasePatientFormInput
	{
		public MailPatientFormInput()
		{
			DisplayName = "E-mail";
			ConfirmText = Resources.OK;
		}

		[Editor(typeof(MultilineTextBoxEditor), typeof(MultilineTextBoxEditor))]
		public string HelpMessage { get; set; }

		public string ConfirmText { get; set; }
	}
}
