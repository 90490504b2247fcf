/*
 * Printout and email settings for pass and refer results: texts, result retention, attachment
 * mode, display flags and custom email title and body. The pass and refer PDFs each have a getter
 * returning FileInfo, a setter taking a full file path, and a clear method. PassPdfName and
 * ReferPdfName are read-only. Save persists the settings, and Refresh is declared separately from
 * it.
 */
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Model;
using System.IO;

namespace ObdeVex.Modules.Kiosk.Services.Abstract
{
    public interface IKioskPrintoutSettingsService
    {
        string PassText { get; set; }
        string ReferText { get; set; }
        ResultsRetentionOption ResultsRetentionOption { get; set; }
        MailAttachmentMode Mode { get; set; }
        bool CalculatePhl { get; set; }
        string PassPdfName { get; }
        string ReferPdfName { get; }
        bool IsPassLevelsVisible { get; set; }
        bool ShowAverageNoiseLevel { get; set; }
        bool UseCutomEmailContents { get; set; }
        bool ModelOneDetailsOnPrintout { get; set; }
        bool KeepPdfUntilSent { get; set; }
        string EmailTitle { get; set; }
        string EmailBody { get; set; }

        FileInfo GetPassPdf();
        void SetEmailPassFile(string fullFilePath);
        void ClearPassPdf();
        FileInfo GetReferPdf();
        void SetEmailReferFile(string fullFilePath);
        void ClearReferPdf();

        void Save();
        void Refresh();
    }
}
