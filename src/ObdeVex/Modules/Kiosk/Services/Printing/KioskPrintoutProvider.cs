/*
 * Chooses and produces the PDF attached to a kiosk mail, depending on who receives it. Owners
 * always get the advanced printout, including questionnaire answers when present. Patients get
 * what the configured attachment mode selects: a generated simple PDF, one of two preset PDFs from
 * the settings service, or the same advanced printout as the owner. Generation itself is delegated
 * to HtmlBasedPrintoutPdfProvider.
 */
using System;
using System.IO;
using System.Linq;
using ObdeVex.Modules.Common.Printing;
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Extensions;
using ObdeVex.Model.TestDataParser;

namespace ObdeVex.Modules.Kiosk.Services.Printing
{
    public class KioskPrintoutProvider
    {
        private readonly AmpliTestLoader ampliTestLoader;
        private readonly HtmlBasedPrintoutPdfProvider htmlBasedPrintoutPdfProvider;
        private readonly IKioskPrintoutSettingsService kioskPrintoutSettingsService;
        private readonly PrintoutBuilder printoutBuilder;
        public SimpleTestResultsCalculator simpleTestResultsCalculator;

        public KioskPrintoutProvider(IKioskPrintoutSettingsService kioskPrintoutSettingsService, PrintoutBuilder printoutBuilder, AmpliTestLoader ampliTestLoader, SimpleTestResultsCalculator simpleTestResultsCalculator, HtmlBasedPrintoutPdfProvider htmlBasedPrintoutPdfProvider)
        {
            this.htmlBasedPrintoutPdfProvider = htmlBasedPrintoutPdfProvider;
            this.kioskPrintoutSettingsService = kioskPrintoutSettingsService;
            this.printoutBuilder = printoutBuilder;
            this.ampliTestLoader = ampliTestLoader;

            this.simpleTestResultsCalculator = simpleTestResultsCalculator;
        }

        /// <summary>
        /// Receivers other than Patient and Owner get no printout, signalled by null.
        /// </summary>
        public FileInfo GetPrintout(MailReceiver receiver, KioskPrintoutData kioskPrintoutData, string filePath)
        {
            switch (receiver)
            {
                case MailReceiver.Patient:
                    return GetPatientPrintout(kioskPrintoutData, filePath);
                case MailReceiver.Owner:
                    return GetOwnerPrintout(kioskPrintoutData, filePath);
                default:
                    return null;
            }
        }

        private FileInfo GetOwnerPrintout(KioskPrintoutData kioskPrintoutData, string filePath)
        {
            // The patient data argument feeds the info boxes; of the override data,
            // CreateAdvancedPdf reads only the questionnaire answers.
            return htmlBasedPrintoutPdfProvider.CreateAdvancedPdf(kioskPrintoutData.StagingTest.Data, kioskPrintoutData.PatientData, new KioskPrintoutOverrideData
            {
                PrintoutMode = MailAttachmentMode.Advanced,
                PatientData = kioskPrintoutData.PatientData,
                QuestionnaireResults = kioskPrintoutData.QuestionnaireResults,
            }, filePath);
        }

        private FileInfo GetPatientPrintout(KioskPrintoutData kioskPrintoutData, string filePath)
        {
            // The patient's attachment follows the Mode setting as read at call time.
            switch (kioskPrintoutSettingsService.Mode)
            {
                case MailAttachmentMode.Simple:
                    return htmlBasedPrintoutPdfProvider.CreateSimplePdf(kioskPrintoutData.StagingTest.Data, kioskPrintoutData.PatientData, filePath);
                case MailAttachmentMode.Custom:
                    {
                        // Custom mode sends one of two preset PDFs: the pass one when every air
                        // tone set that is not a speech set passes, else the refer one.
                        if (ampliTestLoader.TryLoadTest(kioskPrintoutData.StagingTest.Data, out AudiometryTest audiometryTest))
                        {
                            // Speech sets are left out so only pure-tone air results decide. For
                            // example, a test with left and right air tone sets where the right
                            // refers gets the refer PDF.
                            var toneSets = audiometryTest.ReadingSets.Where(e => !e.IsSpeechSet() && e.ConductionType == ConductionType.Air).ToList();

                            if (toneSets.Count > 0)
                            {
                                return toneSets.All(e => simpleTestResultsCalculator.CalculateSimpleTestResult(e) == SimpleTestResult.Pass) ? kioskPrintoutSettingsService.GetPassPdf() : kioskPrintoutSettingsService.GetReferPdf();
                            }
                        }
                        // A test that cannot be loaded or holds no air tone sets is rejected with
                        // ArgumentException rather than defaulting to either PDF.
                        throw new ArgumentException(nameof(kioskPrintoutData));
                    }
                case MailAttachmentMode.Advanced:
                    return GetOwnerPrintout(kioskPrintoutData, filePath);
                default:
                    // Unknown modes yield null, like unknown receivers.
                    return null;
            }
        }
    }
}
