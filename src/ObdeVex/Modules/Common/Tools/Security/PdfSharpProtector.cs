using System;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace ObdeVex.Modules.Common.Tools.Security
{
    /// <summary>
    /// Protects a PDF file in place with PDFsharp: the user password (from the settings) is asked
    /// for when the file is opened, the owner password guards its permissions.
    /// </summary>
    public class PdfSharpProtector : IPdfProtector
    {
        /// <summary>
        /// False when the file cannot be opened or written; the file is then left as it was.
        /// PDFsharp takes the user password as the owner password when the owner password is empty.
        /// </summary>
        public bool TryToApplyProtectSettings(string filePath, string ownerPassword, ProtectPdfSettings settings)
        {
            try
            {
                using (PdfDocument document = PdfReader.Open(filePath, PdfDocumentOpenMode.Modify))
                {
                    document.SecuritySettings.UserPassword = settings.UserPassword;
                    document.SecuritySettings.OwnerPassword = ownerPassword;
                    document.Save(filePath);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
