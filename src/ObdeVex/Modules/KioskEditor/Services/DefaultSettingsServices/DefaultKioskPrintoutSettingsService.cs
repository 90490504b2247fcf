/*
 * Implements the kiosk printout settings contract without any storage. Every property is a plain
 * auto-property left at its type default: false, null or the enum's default value. Every method
 * either does nothing or builds a fresh FileInfo, so values last only as long as the instance.
 */
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using System.IO;

namespace ObdeVex.Modules.KioskEditor.Services.DefaultSettingsServices
{
    public class DefaultKioskPrintoutSettingsService : IKioskPrintoutSettingsService
    {
        public bool CalculatePhl { get; set; }

        public string EmailBody { get; set; }

        public string EmailTitle { get; set; }

        public bool IsPassLevelsVisible { get; set; }

        public MailAttachmentMode Mode { get; set; }

        public string PassPdfName { get; set; }

        public string PassText { get; set; }

        public string ReferPdfName { get; set; }

        public string ReferText { get; set; }

        public ResultsRetentionOption ResultsRetentionOption { get; set; }

        public bool ShowAverageNoiseLevel { get; set; }

        public bool UseCutomEmailContents { get; set; }

        public bool ModelOneDetailsOnPrintout { get; set; }

        public bool KeepPdfUntilSent { get; set; }

        public void ClearPassPdf() { }

        public void ClearReferPdf() { }

        /// <summary>
        /// Each call builds a new FileInfo and keeps no stored file, so these getters do not
        /// reflect a path passed to SetEmailPassFile or SetEmailReferFile.
        /// </summary>
        public FileInfo GetPassPdf() => new(string.Empty);

        public FileInfo GetReferPdf() => new(string.Empty);

        public void Refresh() { }

        public void Save() { }

        /// <summary>
        /// The path is ignored here and not kept anywhere.
        /// </summary>
        public void SetEmailPassFile(string fullFilePath) { }

        public void SetEmailReferFile(string fullFilePath) { }
    }
}
