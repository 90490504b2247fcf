/*
 * Builds the print layout for a kiosk audiometry test. The layout has a header with custom data
 * and a logo, a footer, and a body of one or two WPF views, each wrapped in a flow-document block.
 * The main view shows the parsed audiogram together with patient data and the kiosk settings. A
 * questionnaire view is appended only when answers are supplied. An override object can replace
 * the printout mode, patient data and questionnaire answers for a single call.
 */
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Common.Providers;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Printing;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Common.ViewModels;
using ObdeVex.Modules.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using ObdeVex.Modules.Kiosk.Services.Printing;
using ObdeVex.Modules.Kiosk.Views;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace ObdeVex.Modules.Kiosk.Services
{
    public class KioskPrintoutViewProvider : IPrintoutViewProvider
    {
        private readonly AudiogramParser audiogramParser;
        private readonly IPrintoutSettingsService commonSettingsService;
        private CustomLogoProvider customLogoProvider;
        private readonly IKioskPrintoutSettingsService kioskPrintoutSettingsService;
        private PhlCalculator phlCalculator;
        private SimpleTestResultsCalculator simpleTestResultsCalculator;
        private IAutoTestSettingService autoTestSettingService;

        public KioskPrintoutViewProvider(
            IKioskPrintoutSettingsService kioskPrintoutSettingsService,
            IPrintoutSettingsService commonSettingsService,
            CustomLogoProvider customLogoProvider,
            AudiogramParser audiogramParser,
            SimpleTestResultsCalculator simpleTestResultsCalculator,
            PhlCalculator phlCalculator,
            IAutoTestSettingService autoTestSettingService
            )
        {
            this.kioskPrintoutSettingsService = kioskPrintoutSettingsService;
            this.commonSettingsService = commonSettingsService;
            this.customLogoProvider = customLogoProvider;
            this.audiogramParser = audiogramParser;
            this.simpleTestResultsCalculator = simpleTestResultsCalculator;
            this.phlCalculator = phlCalculator;
            this.autoTestSettingService = autoTestSettingService;
        }

        public PrintoutData BuildPrintoutFrameworkElement(StagingTest test, Rect? printArea = null, IPrintoutSettingsOverride printoutSettingsOverride = null)
        {
            // By default the view uses the injected settings, an empty patient list and no
            // questionnaire. Only a KioskPrintoutOverrideData override changes them; any other
            // override type is ignored.
            IKioskPrintoutSettingsService service = kioskPrintoutSettingsService;
            IEnumerable<DisplayNameAndValuePair> patientData = new List<DisplayNameAndValuePair>();
            IEnumerable<KeyValuePair<string, string>> questionnaireResults = null;

            if (printoutSettingsOverride is not null)
            {
                if (printoutSettingsOverride is KioskPrintoutOverrideData castedOverride)
                {
                    // The mode is then assigned on this wrapper instead of on the injected
                    // service, and the wrapper becomes the view model's settings source.
                    service = new OverridenKioskPrintoutSettingsService(service);
                    // A null PrintoutMode leaves Mode unassigned.
                    if (castedOverride.PrintoutMode != null)
                    {
                        service.Mode = (MailAttachmentMode)castedOverride.PrintoutMode;
                    }
                    patientData = castedOverride.PatientData;
                    questionnaireResults = castedOverride?.QuestionnaireResults;
                }
            }

            // The result of TryParse is not checked here; CanProvideView is what reports whether
            // the data parses.
            audiogramParser.TryParse(test.Data, out AudiometryTest audiogram);

            PrintoutData printout = new PrintoutData()
            {
                HeaderTemplate = PrintingTemplatesProvider.CustomDataPrintPreviewTemplate,
                HeaderDataContext = new CustomDataPrintPreviewViewModel(commonSettingsService, customLogoProvider),
                FooterTemplate = PrintingTemplatesProvider.FooterTemplate,
                FooterDataContext = new FooterViewModel()
            };


            KioskPrintoutView view = new KioskPrintoutView();

            // The size is capped at 750 by 800 by the Min calls below. No print area gives
            // 750x800, and a 1000x600 area gives 750x600.
            var width = printArea.HasValue ? printArea.Value.Width : 750;
            var height = printArea.HasValue ? printArea.Value.Height : 800;

            SetupPrintView(view, new Rect(0, 0,
                System.Math.Min(width, 750), System.Math.Min(height, 800)));
            view.DataContext = new Kiosk.ViewModels.KioskPrintoutViewModel(service, audiogram, patientData, simpleTestResultsCalculator, phlCalculator, autoTestSettingService);

            var blocks = new List<Block> { };
            blocks.Add(new BlockUIContainer(view));

            // The questionnaire page is added only when at least one answer exists. It gets the
            // same capped size as the main view.
            if (questionnaireResults != null && questionnaireResults.Any())
            {
                var questionnaireView = new KioskQuestionnairePrintoutView();
                questionnaireView.DataContext = new Kiosk.ViewModels.KioskQuestionnairePrintoutViewModel(questionnaireResults);

                SetupPrintView(questionnaireView, new Rect(0, 0,
                System.Math.Min(width, 750), System.Math.Min(height, 800)));
                blocks.Add(new BlockUIContainer(questionnaireView));
            }

            printout.Blocks = blocks;

            return printout;
        }

        public bool CanProvideView(StagingTest test, IPrintoutSettingsOverride printoutSettingsOverride = null)
        {
            // The answer depends only on whether the audiogram parser accepts the test data; the
            // override argument is not consulted.
            return audiogramParser.CanParse(test.Data);
        }

        private void SetupPrintView(FrameworkElement view, Rect printArea)
        {
            // Fixes the element's size and runs WPF measure and then arrange, so it already has a
            // laid-out size when it is wrapped in a BlockUIContainer. WPF layout requires Measure
            // to come before Arrange.
            view.Width = printArea.Width;
            view.Height = printArea.Height;

            view.Measure(printArea.Size);
            view.Arrange(printArea);
            view.InvalidateVisual();
        }
    }
}
