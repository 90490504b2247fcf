/*
 * Sends kiosk printout results by mail, either straight away or from copies stored on disk.
 * Without KeepPdfUntilSent, a printout goes to both patient and owner when the patient email is
 * valid and the test is complete, and otherwise to the owner only. With it, the data is stored
 * first, and a pass over all stored data sends what is pending and deletes each file once its
 * mails succeed. A background thread starts such a pass at construction and every five minutes
 * after that, and each mail request is stretched to take at least three seconds.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ObdeVex.Common.Tools;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Modules.Kiosk.Model;
using System.Threading;
using ObdeVex.Kiosk.Model;
using ObdeVex.Mailbox;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using ObdeVex.Modules.Kiosk.Services.Printing;
using System.Diagnostics.Eventing.Reader;

namespace ObdeVex.Modules.Kiosk.Services
{
    public class KioskPrintoutMessageEnqueuer
    {
        /// <summary>
        /// Mail requests go through messageQueue and passes over stored data go through
        /// storedPrintoutDataQueue; a pass itself enqueues its mail requests on messageQueue.
        /// </summary>
        private readonly TaskQueue messageQueue = new TaskQueue();
        private readonly TaskQueue storedPrintoutDataQueue = new TaskQueue();
        /// <summary>
        /// Each mail request is padded with a delay so that it lasts at least this long.
        /// </summary>
        private readonly int messageRequestMinimumTimespanMiliseconds = 3000;

        /// <summary>
        /// When KeepPdfUntilSent is true for some reason, for example, network is down, the pdf can be sent later(before thread sleep 5 min)
        /// </summary>
        private readonly int resultSendingLoopEnqueueCooldownTimeMiliseconds = 300000;

        private readonly KioskPdfRepository kioskPdfRepository;
        private readonly KioskPrintoutDataProvider kioskPrintoutDataProvider;
        private readonly IKioskPrintoutSettingsService kioskPrintoutSettingsService;
        private readonly Thread resultSendingThread;
        private readonly ResultsSendingService resultsSendingService;
        /// <summary>
        /// Shared timing for TryToRequestPrintoutMessageAsync, restarted at the start of each
        /// request.
        /// </summary>
        private Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Stored files whose patient mail was already sent, so a later pass only retries the owner mail.
        /// </summary>
        private readonly HashSet<string> patientMailSentFiles = new HashSet<string>();

        public KioskPrintoutMessageEnqueuer(
            IKioskPrintoutSettingsService kioskPrintoutSettingsService,
            ResultsSendingService resultsSendingService,
            KioskPrintoutDataProvider kioskPrintoutDataProvider,
            KioskPdfRepository kioskPdfRepository)
        {
            this.kioskPrintoutSettingsService = kioskPrintoutSettingsService;
            this.resultsSendingService = resultsSendingService;
            this.kioskPrintoutDataProvider = kioskPrintoutDataProvider;
            this.kioskPdfRepository = kioskPdfRepository;

            // A background thread, so it does not keep the process alive; its loop never exits.
            resultSendingThread = new Thread(() =>
            {
                ResultSendingLoop();
            });
            resultSendingThread.IsBackground = true;
            resultSendingThread.Start();
        }


        /// <summary>
        /// With KeepPdfUntilSent the method returns once the data is stored; the sending pass it
        /// starts is not awaited, so a failed send leaves the file for the next pass.
        /// </summary>
        public async Task EnqueueMessageSendingAsync(KioskPrintoutData kioskPrintoutData)
        {
            if (kioskPrintoutSettingsService.KeepPdfUntilSent)
            {
                await kioskPrintoutDataProvider.StorePrintoutDataInstance(kioskPrintoutData).ConfigureAwait(false);
                EnqueueStoredPrinoutDataMessages();

                return;
            }

            if (ShouldAttemptPatientMessage(kioskPrintoutData))
            {
                await EnqueueCompleteDataMessageAsync(kioskPrintoutData).ConfigureAwait(false);
            }
            else
            {
                await EnqueueIncompleteDataMessageAsync(kioskPrintoutData).ConfigureAwait(false);
            }
        }

        public void EnqueueStoredPrintoutDataSending()
        {
            EnqueueStoredPrinoutDataMessages();
        }

        private async Task<bool> EnqueueMessageAsync(MailReceiver receiver, KioskPrintoutData kioskPrintoutData)
        {
            var result = false;
            // result is read after the Enqueue task is awaited, so it holds the request outcome
            // only if that task finishes after the queued work has run.
            await messageQueue.Enqueue(async (ct) =>
            {
                result = await TryToRequestPrintoutMessageAsync(receiver, kioskPrintoutData).ConfigureAwait(false);
            }).ConfigureAwait(false);

            return result;
        }

        private string AttachmentFriendlyName(KioskPrintoutData kioskPrintoutData)
        {
            string date = kioskPrintoutData.CreatedTime.ToString("yyyy-MM-dd-HH-mm-ss");
            // A missing or null surname value becomes empty, which gives a name of the timestamp
            // followed by "_.pdf".
            string surname = kioskPrintoutData.PatientData.FirstOrDefault(k => k.InputName == CustomInputs.SurnamePatientFormInput).Value ?? string.Empty;

            var friendlyName = $"{date}_{surname}.pdf";

            return friendlyName;
        }

        private async Task<bool> EnqueueCompleteDataMessageAsync(KioskPrintoutData kioskPrintoutData)
        {
            var result = true;
            await messageQueue.Enqueue(async (ct) =>
            {
                // Both requests run in one queued item. Because &= always evaluates its right
                // side, the owner mail is still requested after a failed patient mail, and the
                // result is true only if both succeed.
                result &= await TryToRequestPrintoutMessageAsync(MailReceiver.Patient, kioskPrintoutData).ConfigureAwait(false);
                result &= await TryToRequestPrintoutMessageAsync(MailReceiver.Owner, kioskPrintoutData).ConfigureAwait(false);
            }).ConfigureAwait(false);

            return result;
        }

        private Task<bool> EnqueueIncompleteDataMessageAsync(KioskPrintoutData kioskPrintoutData)
        {
            return EnqueueMessageAsync(MailReceiver.Owner, kioskPrintoutData);
        }

        /// <summary>
        /// This is async void, so callers do not wait for the pass; the work runs as one item on
        /// storedPrintoutDataQueue.
        /// </summary>
        private async void EnqueueStoredPrinoutDataMessages()
        {
            await storedPrintoutDataQueue.Enqueue(async (ct) =>
            {
                var storedPrintoutDataInstances = await kioskPrintoutDataProvider.GetStoredPrintoutDataInstances();
                // Entries with no data are dropped before the loop, so the code below reads
                // kioskPrintoutData without a null check.
                RemoveIncorrectDataFiles(storedPrintoutDataInstances);


                foreach (var kv in storedPrintoutDataInstances)
                {
                    var file = kv.Key;
                    var kioskPrintoutData = kv.Value;

                    bool result;
                    if (ShouldAttemptPatientMessage(kioskPrintoutData))
                    {
                        // The patient mail is skipped if an earlier pass already sent it for this
                        // file, and it is recorded on success, so a retry after an owner failure
                        // does not mail the patient twice.
                        if (!patientMailSentFiles.Contains(file.FullName) && await EnqueueMessageAsync(MailReceiver.Patient, kioskPrintoutData).ConfigureAwait(false))
                            patientMailSentFiles.Add(file.FullName);
                        result = patientMailSentFiles.Contains(file.FullName);
                        // The owner mail is requested on every pass whatever the patient outcome,
                        // and the file is kept until both have succeeded.
                        result &= await EnqueueIncompleteDataMessageAsync(kioskPrintoutData).ConfigureAwait(false);


                    }
                    else
                    {
                        result = await EnqueueIncompleteDataMessageAsync(kioskPrintoutData).ConfigureAwait(false);
                    }

                    if (result)
                    {
                        kioskPrintoutDataProvider.RemoveStoredPrintoutDataInstance(file);
                        // Clearing the record once the file is deleted keeps the set from holding
                        // names of files that no longer exist.
                        patientMailSentFiles.Remove(file.FullName);
                    }
                }
            }).ConfigureAwait(false);
        }

        private void RemoveIncorrectDataFiles(Dictionary<FileInfo, KioskPrintoutData> storedPrintoutDataInstances)
        {
            if (storedPrintoutDataInstances is null)
                return;

            // ToList copies the entries so the dictionary can be changed inside the loop; changing
            // it while enumerating it directly would throw.
            foreach (var kv in storedPrintoutDataInstances.ToList())
            {
                if (kv.Value is null)
                {
                    kioskPrintoutDataProvider.RemoveStoredPrintoutDataInstance(kv.Key);
                    storedPrintoutDataInstances.Remove(kv.Key);
                }
            }
        }

        private void ResultSendingLoop()
        {
            while (true)
            {
                EnqueueStoredPrinoutDataMessages();
                // 300000 ms is five minutes; the first pass starts as soon as the thread begins.
                Thread.Sleep(resultSendingLoopEnqueueCooldownTimeMiliseconds);
            }
        }

        private bool ShouldAttemptPatientMessage(KioskPrintoutData kioskPrintoutData)
        {
            // Whitespace is stripped before the email check, and from the address the mail goes to.
            return TextTools.IsValidEmail(TextTools.RemoveWhitespaces(kioskPrintoutData.PatientData.FirstOrDefault(k => k.InputName == CustomInputs.MailPatientFormInput).Value ?? string.Empty)) &&
                   kioskPrintoutData.StagingTest.IsTestComplete;
        }

        private async Task<bool> TryToRequestPrintoutMessageAsync(MailReceiver receiver, KioskPrintoutData kioskPrintoutData)
        {
            stopwatch.Restart();

            var result = false;
            var printoutPdf = await kioskPdfRepository.GetOrCreatePrintoutAsync(kioskPrintoutData, receiver).ConfigureAwait(false);

            switch (receiver)
            {
                case MailReceiver.Patient:
                    var name = kioskPrintoutData.PatientData.FirstOrDefault(k => k.InputName == CustomInputs.NamePatientFormInput).Value ?? string.Empty;
                    var surname = kioskPrintoutData.PatientData.FirstOrDefault(k => k.InputName == CustomInputs.SurnamePatientFormInput).Value ?? string.Empty;
                    var recipientMailAddress = TextTools.RemoveWhitespaces(kioskPrintoutData.PatientData.FirstOrDefault(k => k.InputName == CustomInputs.MailPatientFormInput).Value ?? string.Empty);

                    result = await resultsSendingService.TryToRequestMailToPatientAsync(surname + " " + name, recipientMailAddress, printoutPdf).ConfigureAwait(false);

                    // The patient copy is removed after the request whether or not it succeeded.
                    kioskPdfRepository.RemoveTemporaryPdf(printoutPdf);
                    break;
                case MailReceiver.Owner:
                    var attachmentFriendlyName = AttachmentFriendlyName(kioskPrintoutData);
                    result = await resultsSendingService.TryToRequestMailToOwnerAsync(printoutPdf, attachmentFriendlyName).ConfigureAwait(false);

                    // For the owner copy, the repository is given the send result and decides what
                    // to keep.
                    kioskPdfRepository.ApplyResultRetentionSetting(result, printoutPdf, kioskPrintoutData);
                    break;
                default:
                    throw new System.ArgumentException(nameof(receiver));
            }

            stopwatch.Stop();
            // Example: a request that took 1200 ms is followed by an 1800 ms delay, and one that
            // took 3000 ms or more gets none.
            if (stopwatch.ElapsedMilliseconds < messageRequestMinimumTimespanMiliseconds)
                await Task.Delay(messageRequestMinimumTimespanMiliseconds - (int)stopwatch.ElapsedMilliseconds);

            return result;
        }
    }
}
