/*
 * Snapshots another printout settings service. At construction, every writable property declared
 * on IKioskPrintoutSettingsService is copied from the source by reflection, so the copy can be
 * edited without touching the source. Persistence and preset-PDF members do nothing, and the
 * preset PDF getters return null.
 */
using System.IO;
using System.Reflection;
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Services.Abstract;

namespace ObdeVex.Modules.Kiosk.Services.Printing
{
    internal class OverridenKioskPrintoutSettingsService : IKioskPrintoutSettingsService
    {
        public OverridenKioskPrintoutSettingsService(IKioskPrintoutSettingsService dataSource)
        {
            // GetProperties on an interface type lists only that interface's own members. CanWrite
            // filters out get-only ones such as the PDF names, whose getters here throw and so are
            // never read during the copy.
            foreach (PropertyInfo pi in typeof(IKioskPrintoutSettingsService).GetProperties())
            {
                if (pi.CanWrite)
                {
                    pi.SetValue(this, pi.GetValue(dataSource));
                }
            }
        }

        public bool CalculatePhl { get; set; }
        public string EmailBody { get; set; }
        public string EmailTitle { get; set; }
        public MailAttachmentMode Mode { get; set; }
        /// <summary>
        /// Reading either PDF name throws NotSupportedException.
        /// </summary>
        public string PassPdfName => throw new System.NotSupportedException();
        public string PassText { get; set; }
        public string ReferPdfName => throw new System.NotSupportedException();
        public string ReferText { get; set; }
        public ResultsRetentionOption ResultsRetentionOption { get; set; }
        public bool ShowAverageNoiseLevel { get; set; }
        public bool ModelOneDetailsOnPrintout { get; set; }
        public bool UseCutomEmailContents { get; set; }
        public bool IsPassLevelsVisible { get; set; }
        public bool KeepPdfUntilSent { get; set; }

        public void ClearPassPdf()
        {
            // skip
        }

        public void ClearReferPdf()
        {
            // skip
        }

        /// <summary>
        /// Callers such as the Custom-mode patient path get null here instead of a preset PDF.
        /// </summary>
        public FileInfo GetPassPdf()
        {
            return null;
        }

        public FileInfo GetReferPdf()
        {
            return null;
        }

        public void Refresh()
        {
            // skip
        }

        public void Save()
        {
            // skip
        }

        public void SetEmailPassFile(string fullFilePath)
        {
            // skip
        }

        public void SetEmailReferFile(string fullFilePath)
        {
            // skip
        }
    }
}
