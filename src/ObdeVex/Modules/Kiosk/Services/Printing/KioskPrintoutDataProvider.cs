/*
 * Creates KioskPrintoutData snapshots and persists them as signed JSON files so printouts can be
 * reloaded later. GetPrintoutDataInstance copies the caller's inputs and stamps a new Guid and the
 * local time. StorePrintoutDataInstance writes an instance to "{Id}.pod" in a PrintoutData folder
 * under the disk storage path. GetStoredPrintoutDataInstances reads every file back, and
 * RemoveStoredPrintoutDataInstance deletes one using the FileInfo key from that read. The three
 * disk operations are enqueued on the instance's taskQueue, and jsonSerializerQueue signs on write
 * and reads signed data back.
 */
using ObdeVex.Common.Tools;
using ObdeVex.Modules.Common;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Kiosk.Model;
using Bralera.Common.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ObdeVex.Modules.Kiosk.Services.Printing
{
    public class KioskPrintoutDataProvider
    {
        private const string kioskPrintoutDataDirectoryName = "PrintoutData";
        private const string kioskPrintoutDataFileExtension = "pod";

        private readonly TaskQueue taskQueue = new TaskQueue();

        private readonly JsonSerializerQueue jsonSerializerQueue;
        private readonly DirectoryInfo kioskPrintoutDataDirectory;
        private readonly KioskStagingTestProvider kioskStagingTestProvider;

        public KioskPrintoutDataProvider(DiskStorageProvider diskStorageProvider,
            JsonSerializerQueue jsonSerializerQueue,
            KioskStagingTestProvider kioskStagingTestProvider)
        {
            this.kioskStagingTestProvider = kioskStagingTestProvider;
            this.jsonSerializerQueue = jsonSerializerQueue;

            // Created at construction if missing, so later reads and writes rely on the folder
            // existing.
            kioskPrintoutDataDirectory = new DirectoryInfo(Path.Combine(diskStorageProvider.StoragePath, kioskPrintoutDataDirectoryName));
            if (!kioskPrintoutDataDirectory.Exists)
            {
                kioskPrintoutDataDirectory.Create();
            }
        }

        /// <summary>
        /// Copies every input, so later changes to the caller's objects or collections do not alter
        /// the returned printout data.
        /// </summary>
        public KioskPrintoutData GetPrintoutDataInstance(StagingTest stagingTest,
                IEnumerable<DisplayNameAndValuePair> patientData, IEnumerable<KeyValuePair<string, string>> questionnaireResults)
        {
            // A null staging test is replaced by one built by kioskStagingTestProvider.
            var usedStagingTest = stagingTest != null ? GetStagingTestShallowCopy(stagingTest) : kioskStagingTestProvider.BuildStagingTest();

            // Null patient data or questionnaire results stay null in the result rather than
            // becoming empty lists.
            List<DisplayNameAndValuePair> usedPatientData = null;
            List<KeyValuePair<string, string>> usedQuestionnaireResults = null;
            if (patientData != null)
            {
                usedPatientData = new List<DisplayNameAndValuePair>();
                foreach (var data in patientData)
                {
                    usedPatientData.Add(DisplayNameAndValuePair.GetShallowCopy(data));
                }
            }
            if (questionnaireResults != null)
            {
                usedQuestionnaireResults = new List<KeyValuePair<string, string>>();
                foreach (var data in questionnaireResults)
                {
                    // string.Copy throws on a null argument, so every questionnaire pair must
                    // carry a non-null key and value.
                    var key = string.Copy(data.Key);
                    var value = string.Copy(data.Value);
                    usedQuestionnaireResults.Add(new KeyValuePair<string, string>(key, value));
                }
            }

            // Each call gets a fresh Guid, which later names the stored .pod file, and
            // DateTime.Now, which ResolvePdfFilename formats into the PDF name.
            return new KioskPrintoutData(usedStagingTest, usedPatientData, usedQuestionnaireResults, Guid.NewGuid(), DateTime.Now);
        }

        /// <summary>
        /// Returns each stored file with its deserialized data, keyed by FileInfo so the caller can
        /// pass that key to RemoveStoredPrintoutDataInstance.
        /// </summary>
        public async Task<Dictionary<FileInfo, KioskPrintoutData>> GetStoredPrintoutDataInstances()
        {
            return await taskQueue.Enqueue(async ct =>
            {
                var storedInstances = new Dictionary<FileInfo, KioskPrintoutData>();
                // Every file in the folder is read whatever its extension; since names are Guids,
                // ordering by name sorts by Id text, not by creation time.
                var kioskPrintoutDataFiles = kioskPrintoutDataDirectory.GetFiles().ToList().OrderBy(f => f.Name).ToList();
                foreach (var file in kioskPrintoutDataFiles)
                {
                    KioskPrintoutData kioskPrintoutData = null;
                    using (var stream = File.OpenRead(file.FullName))
                    {
                        // The stream stays open until the awaited read completes and is disposed
                        // after it.
                        kioskPrintoutData = await jsonSerializerQueue.DeserializeSignedDataAsync<KioskPrintoutData>(stream);
                    }

                    storedInstances.Add(file, kioskPrintoutData);
                }

                return storedInstances;
            });
        }

        public void RemoveStoredPrintoutDataInstance(FileInfo file)
        {
            // The task returned by Enqueue is discarded, so the caller cannot wait for or observe
            // the delete.
            taskQueue.Enqueue(ct =>
            {
                if (file.Exists)
                {
                    File.Delete(file.FullName);
                }
            });
        }

        /// <summary>
        /// Awaits the task returned by Enqueue, so callers resume only after the queued write has
        /// finished.
        /// </summary>
        public async Task StorePrintoutDataInstance(KioskPrintoutData kioskPrintoutData)
        {
            await taskQueue.Enqueue(async ct =>
            {
                // FileMode.Create overwrites an existing file, so storing the same instance twice
                // leaves one file with the latest content.
                using (var fs = new FileStream(GetRelatedFilename(kioskPrintoutData), FileMode.Create))
                {
                    await jsonSerializerQueue.SignAndSerializeAsync(kioskPrintoutData, fs);
                }
            });
        }

        private string GetRelatedFilename(KioskPrintoutData kioskPrintoutData)
        {
            return Path.Combine(kioskPrintoutDataDirectory.FullName, $"{kioskPrintoutData.Id}.{kioskPrintoutDataFileExtension}");
        }

        /// <summary>
        /// Clones the Data array so the copy owns its bytes, while the other properties are copied
        /// by assignment; a null Data throws here.
        /// </summary>
        private StagingTest GetStagingTestShallowCopy(StagingTest parent)
        {
            return new StagingTest()
            {
                Data = (byte[])parent.Data.Clone(),
                Date = parent.Date,
                Id = parent.Id,
                IsReadOnly = parent.IsReadOnly,
                IsTestComplete = parent.IsTestComplete,
                TestSourceType = parent.TestSourceType,
                TestType = parent.TestType,
            };
        }
    }
}
