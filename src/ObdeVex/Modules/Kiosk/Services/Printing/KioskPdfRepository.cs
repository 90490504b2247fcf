/*
 * Produces the kiosk printout PDFs for the patient and owner recipients and stores them in an
 * Unsent folder under the user's personal folder. After a send attempt, it decides whether to
 * archive or delete each file. GetOrCreatePrintoutAsync runs CreatePdf or GetPdf on the instance's
 * taskQueue. ApplyResultRetentionSetting later archives the file through fileStorage and removes
 * it via RemoveTemporaryPdf, which uses the same queue. Creating and finding both take the path
 * from ResolvePdfFilename, so a file kept by the SaveUnsent option is found again for the same
 * printout data and recipient.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ObdeVex.Common.Tools;
using ObdeVex.Kiosk.Model;
using ObdeVex.Modules.Common;
using ObdeVex.Modules.Common.Tools;
using ObdeVex.Modules.Common.Tools.Security;
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using Bralera.Common.Tools;
using ObdeVex.Modules.Kiosk.Model;
using ApplicationDefinition = ObdeVex.Kiosk.Model.ApplicationDefinition;

namespace ObdeVex.Modules.Kiosk.Services.Printing
{
    public class KioskPdfRepository
    {
        /// <summary>
        /// PDF creation, lookup and deletion are all enqueued on this one queue owned by the
        /// instance.
        /// </summary>
        private readonly TaskQueue taskQueue = new TaskQueue();

        private readonly IAppSettingsService appSettingsService;
        private readonly ICustomConfigurationManager customConfigurationManager;
        private readonly IFileStorage fileStorage;
        private readonly KioskPrintoutProvider kioskPrintoutProvider;
        private readonly IKioskPrintoutSettingsService kioskPrintoutSettingsService;
        private readonly IPdfProtector protectedPdfFileProvider;
        private readonly DirectoryInfo unsentPdfDirectory;

        public KioskPdfRepository(KioskPrintoutProvider kioskPrintoutProvider,
            ICustomConfigurationManager customConfigurationManager,
            IPdfProtector protectedPdfFileProvider,
            IAppSettingsService appSettingsService,
            IFileStorage fileStorage,
            IKioskPrintoutSettingsService kioskPrintoutSettingsService)
        {
            this.kioskPrintoutProvider = kioskPrintoutProvider;
            this.customConfigurationManager = customConfigurationManager;
            this.protectedPdfFileProvider = protectedPdfFileProvider;
            this.appSettingsService = appSettingsService;
            this.fileStorage = fileStorage;
            this.kioskPrintoutSettingsService = kioskPrintoutSettingsService;

            // Built once per instance and created if absent, so CreatePdf can write into it
            // without checking; every temporary PDF path points here.
            unsentPdfDirectory = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"Bralera\Obdevex BEEP\Unsent"));
            if (!unsentPdfDirectory.Exists)
            {
                unsentPdfDirectory.Create();
            }
        }

        /// <summary>
        /// Called after a send attempt with the PDF returned by GetOrCreatePrintoutAsync; the
        /// configured option decides whether the file is archived, kept in the Unsent folder or
        /// deleted.
        /// </summary>
        public void ApplyResultRetentionSetting(bool wasPdfSent, FileInfo printoutPdf, KioskPrintoutData kioskPrintoutData)
        {
            switch (kioskPrintoutSettingsService.ResultsRetentionOption)
            {
                case ResultsRetentionOption.SaveAll:
                    // Archiving must come before removal, since SavePdfResultIfNotExists opens the
                    // file and throws if it no longer exists.
                    SavePdfResultIfNotExists(printoutPdf, kioskPrintoutData);
                    RemoveTemporaryPdf(printoutPdf);
                    break;

                case ResultsRetentionOption.SaveUnsent:
                {
                    // An unsent PDF is left in the Unsent folder, where GetPdf finds it again for
                    // a later owner printout of the same data.
                    if (wasPdfSent)
                    {
                        RemoveTemporaryPdf(printoutPdf);
                    }

                    break;
                }

                // Deletes even when sending failed, so nothing is retained.
                case ResultsRetentionOption.DontSave:
                {
                    RemoveTemporaryPdf(printoutPdf);
                    break;
                }

                // Any other value, including an undefined value cast to the enum, throws with the
                // enum's type name as the message.
                default:
                    throw new ArgumentException(nameof(ResultsRetentionOption));
            }
        }

        /// <summary>
        /// The patient copy is always rebuilt; the owner copy is reused when a file with the
        /// resolved name already exists.
        /// </summary>
        public async Task<FileInfo> GetOrCreatePrintoutAsync(KioskPrintoutData kioskPrintoutData, MailReceiver receiver)
        {
            switch (receiver)
            {
                case MailReceiver.Patient:
                {
                    return await taskQueue.Enqueue(() => CreatePdf(kioskPrintoutData, MailReceiver.Patient)).ConfigureAwait(false);
                }

                case MailReceiver.Owner:
                {
                    // The existence check and the fallback creation run inside the same queued
                    // delegate rather than as two separate queue entries.
                    return await taskQueue.Enqueue(() => GetPdf(kioskPrintoutData, MailReceiver.Owner) ?? CreatePdf(kioskPrintoutData, MailReceiver.Owner)).ConfigureAwait(false);
                }

                default:
                    throw new ArgumentException(nameof(receiver));
            }
        }

        /// <summary>
        /// The task returned by Enqueue is discarded, so the caller cannot wait for or observe the
        /// delete.
        /// </summary>
        public void RemoveTemporaryPdf(FileInfo file)
        {
            taskQueue.Enqueue(ct =>
            {
                // A file that is already gone is skipped rather than treated as an error.
                if (file.Exists)
                {
                    File.Delete(file.FullName);
                }
            });
        }

        /// <summary>
        /// Renders the printout straight into the Unsent folder under the resolved name; only the
        /// owner copy may then get password protection.
        /// </summary>
        private FileInfo CreatePdf(KioskPrintoutData kioskPrintoutData, MailReceiver receiver)
        {
            var pdfFilename = ResolvePdfFilename(kioskPrintoutData, receiver);
            var filePath = Path.Combine(unsentPdfDirectory.FullName, pdfFilename);
            var printedDocument = kioskPrintoutProvider.GetPrintout(receiver, kioskPrintoutData, filePath);
            switch (receiver)
            {
                case MailReceiver.Patient:
                    return printedDocument;

                case MailReceiver.Owner:
                {
                    // When PinInPDF is set, the user password is the value under the Pin section's
                    // "SettingsPIN" key and string.Empty is passed as the second argument; the
                    // patient copy is never protected.
                    if (appSettingsService.PinInPDF)
                    {
                        var pdfProtectSettings = new ProtectPdfSettings()
                        {
                            UserPassword = customConfigurationManager.GetSetting(CustomConfigurationSections.Pin,
                                "SettingsPIN")
                        };
                        // The return value is not inspected, so the same FileInfo is returned
                        // whether or not protection was applied.
                        protectedPdfFileProvider.TryToApplyProtectSettings(printedDocument.FullName, string.Empty,
                            pdfProtectSettings);
                    }

                    return printedDocument;
                }

                default:
                    throw new ArgumentException(nameof(receiver));
            }
        }

        /// <summary>
        /// Returns null rather than throwing when no file with that name exists, which lets the
        /// owner path fall back to CreatePdf through ??.
        /// </summary>
        private FileInfo GetPdf(KioskPrintoutData kioskPrintoutData, MailReceiver receiver)
        {
            var fileInfo = new FileInfo(Path.Combine(unsentPdfDirectory.FullName,
                ResolvePdfFilename(kioskPrintoutData, receiver)));
            if (fileInfo.Exists == false)
            {
                return null;
            }

            return fileInfo;
        }

        /// <summary>
        /// The name depends only on creation time, the surname input, the printout Id and the
        /// recipient, so the same data and recipient always map to the same file.
        /// </summary>
        private string ResolvePdfFilename(KioskPrintoutData kioskPrintoutData, MailReceiver receiver)
        {
            var separator = "_";

            // The format gives only digits and hyphens, from four-digit year down to two-digit
            // seconds, so it is valid in a file name and sorts in time order.
            var timestamp = kioskPrintoutData.CreatedTime.ToString("yyyy-MM-dd-HH-mm-ss");
            // A missing surname value becomes an empty string, which leaves two adjacent
            // separators in the name.
            var surname = kioskPrintoutData.PatientData
                .FirstOrDefault(k => k.InputName == ApplicationDefinition.CustomInputs.SurnamePatientFormInput).Value ?? string.Empty;
            var uid = kioskPrintoutData.Id.ToString();
            var type = receiver.ToString();

            // For example, surname "a/b" and recipient Owner give
            // "{timestamp}_a_b_{Id}_Owner.pdf", with the slash replaced by an underscore.
            return $"{timestamp}{separator}{ToFileNamePart(surname)}{separator}{uid}{separator}{type}.pdf";
        }

        /// <summary>
        /// Replaces each character the platform disallows in file names with an underscore, so the
        /// length is unchanged; an empty input gives an empty string.
        /// </summary>
        private static string ToFileNamePart(string value)
        {
            var invalidChars = Path.GetInvalidFileNameChars();
            return new string(value.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
        }

        /// <summary>
        /// Archives the PDF into fileStorage keyed by creation timestamp and the raw, unsanitised
        /// surname; a second call for the same printout finds the entry and does nothing.
        /// </summary>
        private void SavePdfResultIfNotExists(FileInfo file, KioskPrintoutData kioskPrintoutData)
        {
            // A missing file throws with the parameter name as the message.
            if (file.Exists == false)
            {
                throw new ArgumentException(nameof(file));
            }

            var timestamp = kioskPrintoutData.CreatedTime.ToString("yyyy-MM-dd-HH-mm-ss");
            var surname = kioskPrintoutData.PatientData
                .FirstOrDefault(k => k.InputName == ApplicationDefinition.CustomInputs.SurnamePatientFormInput).Value ?? string.Empty;

            if (fileStorage.FileExists(timestamp, surname))
            {
                return;
            }

            // Opened read-only and disposed once Save returns, so the file is no longer held open
            // when RemoveTemporaryPdf deletes it afterwards.
            using (var source = File.Open(file.FullName, FileMode.Open, FileAccess.Read))
            {
                fileStorage.Save(source, timestamp, surname);
            }
        }
    }
}
