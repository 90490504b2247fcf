/*
 * Carries per-printout overrides for the advanced PDF: attachment mode, patient fields, and
 * questionnaire answers, which add a questionnaire page when non-empty.
 */
using ObdeVex.Modules.Common.Printing;
using ObdeVex.Modules.Kiosk.Model;
using System.Collections.Generic;

namespace ObdeVex.Modules.Kiosk.Services.Printing
{
	public class KioskPrintoutOverrideData : IPrintoutSettingsOverride
	{
		public MailAttachmentMode? PrintoutMode { get; internal set; }
		public IEnumerable<DisplayNameAndValuePair> PatientData { get; internal set; }
		public IEnumerable<KeyValuePair<string, string>> QuestionnaireResults { get; internal set; }
	}
}
