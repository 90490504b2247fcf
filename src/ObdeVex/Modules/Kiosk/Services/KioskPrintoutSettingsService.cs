/*
 * Exposes the kiosk printout and email options held in a Settings object, and manages two optional
 * PDF attachments, a pass file and a refer file, kept in a "temp" folder under the disk storage
 * path. Choosing a file copies it into that folder under a fresh GUID name and records the desired
 * file name. Save then deletes a stored file whose name differs from the desired one, moves the
 * GUID copy to the desired name, records that name in settings and persists everything. Clearing
 * records an empty desired name, which makes Save drop the stored file.
 */
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Properties;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using Bralera.Common.Services;
using System;
using System.IO;

namespace ObdeVex.Modules.Kiosk.Services
{
    internal class KioskPrintoutSettingsService : IKioskPrintoutSettingsService
    {
        private readonly Settings settings;
        /// <summary>
        /// Fixed at construction; every stored, staged and desired file name is resolved against
        /// this folder.
        /// </summary>
        private string appDataPath;
        /// <summary>
        /// Null until SetEmailPassFile or ClearPassPdf runs, and while it is null Save leaves the
        /// pass file alone. An empty string means the attachment was cleared.
        /// </summary>
        private string desiredPassFileName;
        private string desiredReferFileName;
        /// <summary>
        /// The staged copy is named by this GUID's string in appDataPath. It starts as Guid.Empty
        /// and gets a new value on every set or clear, so Save only looks for the most recent copy.
        /// </summary>
        private Guid tempPassFileGuid;
        private Guid tempReferFileGuid;

        public KioskPrintoutSettingsService(
            Settings settings,
            DiskStorageProvider diskStorageProvider
            )
        {
            this.settings = settings;
            appDataPath = Path.Combine(diskStorageProvider.StoragePath, "temp");
        }

        public bool CalculatePhl
        {
            get => settings.CalculatePhl;
            set => settings.CalculatePhl = value;
        }

        public string EmailBody
        {
            get => settings.EmailBody;
            set => settings.EmailBody = value;
        }

        public string EmailTitle
        {
            get => settings.EmailTitle;
            set => settings.EmailTitle = value;
        }

        public MailAttachmentMode Mode
        {
            // A missing or unparsable stored string falls back to Advanced instead of throwing.
            // The setter stores the enum name, so Advanced is written as "Advanced".
            get { return Enum.TryParse<MailAttachmentMode>(settings.MailAttachmentMode, out var val) ? val : MailAttachmentMode.Advanced; }
            set => settings.MailAttachmentMode = value.ToString();
        }

        public bool ModelOneDetailsOnPrintout
        {
            get => settings.ModelOneDetailsOnPrintout;
            set => settings.ModelOneDetailsOnPrintout = value;
        }

        /// <summary>
        /// The setter is private, so the stored name changes only through SetEmailPassFile and
        /// Save, and stays tied to the file handling there.
        /// </summary>
        public string PassPdfName
        {
            get => settings.PassFileName;
            private set => settings.PassFileName = value;
        }

        public string PassText
        {
            get => settings.PassText;
            set => settings.PassText = value;
        }

        public string ReferPdfName
        {
            get => settings.ReferFileName;
            private set => settings.ReferFileName = value;
        }

        public string ReferText
        {
            get => settings.ReferText;
            set => settings.ReferText = value;
        }

        public ResultsRetentionOption ResultsRetentionOption
        {
            // Like Mode, an unparsable stored string falls back to SaveAll.
            get { return Enum.TryParse(settings.ResultsRetentionOption, out ResultsRetentionOption val) ? val : ResultsRetentionOption.SaveAll; }
            set => settings.ResultsRetentionOption = value.ToString();
        }

        public bool ShowAverageNoiseLevel
        {
            get => settings.ShowAverageNoiseLevel;
            set => settings.ShowAverageNoiseLevel = value;
        }

        public bool UseCutomEmailContents
        {
            get => settings.UseCutomEmailContents;
            set => settings.UseCutomEmailContents = value;
        }

        public bool IsPassLevelsVisible
        {
            get => settings.IsPassLevelsVisible;
            set => settings.IsPassLevelsVisible = value;
        }
        public bool KeepPdfUntilSent { get => settings.KeepPDFUntilSent; set {
                settings.KeepPDFUntilSent = value;
            } }

        /// <summary>
        /// The empty desired name makes the next Save remove the stored pass file and store an
        /// empty name. The new GUID names no staged copy, so that Save moves nothing.
        /// </summary>
        public void ClearPassPdf()
        {
            desiredPassFileName = string.Empty;
            tempPassFileGuid = Guid.NewGuid();
        }

        public void ClearReferPdf()
        {
            desiredReferFileName = string.Empty;
            tempReferFileGuid = Guid.NewGuid();
        }

        public FileInfo GetPassPdf()
        {
            // Only names already written to settings are resolved here, and the returned FileInfo
            // may point at a file that does not exist.
            return new FileInfo(Path.Combine(appDataPath, settings.PassFileName));
        }

        public FileInfo GetReferPdf()
        {
            return new FileInfo(Path.Combine(appDataPath, settings.ReferFileName));
        }

        public void Refresh()
        {
            // Only the settings values are reloaded; the desired names and temp GUIDs held by this
            // service keep their values.
            settings.Reload();
        }

        public void Save()
        {
            // Example: the stored name is "a.pdf" and ClearPassPdf was called. The desired path is
            // then the temp folder itself, which differs from ".../temp/a.pdf", so a.pdf is
            // deleted. No staged copy exists under the new GUID, and PassPdfName becomes empty.
            if (desiredPassFileName is not null)
            {
                var currentPassFileName = string.Empty;
                if (!string.IsNullOrEmpty(settings.PassFileName))
                {
                    currentPassFileName = settings.PassFileName;
                }

                var currentPassFile = Path.Combine(appDataPath, currentPassFileName);
                var tempPassFile = Path.Combine(appDataPath, tempPassFileGuid.ToString());
                var desiredPassFile = Path.Combine(appDataPath, desiredPassFileName);

                if (desiredPassFile != currentPassFile && File.Exists(currentPassFile))
                {
                    File.Delete(currentPassFile);
                }

                if (File.Exists(tempPassFile))
                {
                    // File.Move throws when the destination already exists, so any older file with
                    // the desired name is deleted first.
                    if (File.Exists(desiredPassFile))
                    {
                        File.Delete(desiredPassFile);
                    }

                    File.Move(tempPassFile, desiredPassFile);
                }

                // A whitespace-only desired name is stored as an empty string.
                PassPdfName = string.IsNullOrWhiteSpace(desiredPassFileName) ? string.Empty : desiredPassFileName;
            }

            // Repeats the pass-file steps for the refer attachment, using its own GUID and desired
            // name.
            if (desiredReferFileName is not null)
            {
                var currentReferFileName = string.Empty;
                if (!string.IsNullOrEmpty(settings.ReferFileName))
                {
                    currentReferFileName = settings.ReferFileName;
                }

                var currentReferFile = Path.Combine(appDataPath, currentReferFileName);
                var tempReferFile = Path.Combine(appDataPath, tempReferFileGuid.ToString());
                var desiredReferFile = Path.Combine(appDataPath, desiredReferFileName);

                if (desiredReferFile != currentReferFile && File.Exists(currentReferFile))
                {
                    File.Delete(currentReferFile);
                }

                if (File.Exists(tempReferFile))
                {
                    if (File.Exists(desiredReferFile))
                    {
                        File.Delete(desiredReferFile);
                    }
                    File.Move(tempReferFile, desiredReferFile);
                }

                ReferPdfName = string.IsNullOrWhiteSpace(desiredReferFileName) ? string.Empty : desiredReferFileName;
            }

            // Persists every settings change, including values assigned through the property
            // setters since the last save.
            settings.Save();
        }

        /// <summary>
        /// The bare file name goes into settings at once. The file itself reaches that name only
        /// when Save moves the staged copy.
        /// </summary>
        public void SetEmailPassFile(string fullFilePath)
        {
            SetTempFile(fullFilePath, ref tempPassFileGuid, ref desiredPassFileName);
            PassPdfName = desiredPassFileName;
        }

        public void SetEmailReferFile(string fullFilePath)
        {
            SetTempFile(fullFilePath, ref tempReferFileGuid, ref desiredReferFileName);
            ReferPdfName = desiredReferFileName;
        }

        /// <summary>
        /// Deletes the previous staged copy, if any, then copies the source into the temp folder
        /// under a new GUID name and returns its bare name through the ref parameter. For example,
        /// "C:\docs\pass.pdf" yields "pass.pdf". The name and GUID are updated before File.Copy
        /// runs, so they have already changed if the copy throws, for example because the source is
        /// missing.
        /// </summary>
        private void SetTempFile(string fullFilePath, ref Guid tempFileGuid, ref string desiredPassFileName)
        {
            var originalTempFilePath = Path.Combine(appDataPath, tempFileGuid.ToString());
            if (File.Exists(originalTempFilePath))
            {
                File.Delete(originalTempFilePath);
            }

            desiredPassFileName = Path.GetFileName(fullFilePath);
            tempFileGuid = Guid.NewGuid();
            var newTempFilePath = Path.Combine(appDataPath, tempFileGuid.ToString());
            File.Copy(fullFilePath, newTempFilePath);
        }
    }
}
