/*
 * Builds the printable audiogram for a staged test. BuildPrintoutFrameworkElement creates tone and
 * speech result view models from the test and reads device settings from the parsed test data. It
 * gathers these, together with calculators and settings, into constructor arguments for
 * AudiogramPrintViewModel. The print view is then sized to the target area and placed as a block
 * inside PrintoutData, beside a combined header and a footer. When the comment setting is on, the
 * session description follows the audiogram on a new page. CanProvideView accepts any test whose
 * data AudiogramParser can parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Providers;
using ObdeVex.Common.Services;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Audiometer.ViewModels;
using ObdeVex.Modules.Audiometer.ViewModels.Speech;
using ObdeVex.Modules.Audiometer.ViewModels.Tone;
using ObdeVex.Modules.Audiometer.Views;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Printing;
using ObdeVex.Modules.Common.Providers;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Common.Tools;
using ObdeVex.Modules.Common.ViewModels;
using Bralera.DataProvider;
using Nuggets.PrintyMcPrintface;
using Prism.Events;

namespace ObdeVex.Modules.Audiometer.Printing
{
    public class AudiogramPrintoutViewProvider : IPrintoutViewProvider
    {
        /// <summary>
        /// Collaborators supplied by the constructor. Most of them are only passed on to the view
        /// models and the argument object built for each printout.
        /// </summary>
        private readonly AudInformationHeaderVMBuilder audInformationHeaderVMBuilder;
        private readonly AudiogramParser audiogramParser;
        private readonly IPrintoutSettingsService commonSettingsService;
        private readonly IDatabase database;
        private readonly IDatabaseProvider databaseProvider;
        private readonly IEventAggregator eventAggregator;
        private readonly ILocalizationService localizationService;

        private readonly CustomLogoProvider logoProvider;

        private readonly NIHLCalculator nihlCalculator;

        private readonly NormCurvesVmServiceFactory normCurvesVmServiceFactory;
        private readonly PhlCalculator phlCalculator;
        private readonly PtaCalculator ptaCalculator;
        private readonly ReadingSetVmFactory readingSetVmFactory;
        private readonly SettingsService settingsService;
        private readonly SrtProvider srtProvider;

        private readonly TestColorProvider testColorProvider;
        /// <summary>
        /// Replaced on every call to BuildPrintoutFrameworkElement, so it holds the arguments of
        /// the latest printout only.
        /// </summary>
        private AudiogramPrintViewModelContructorArguments audiogramPrintoutArgs;

        public AudiogramPrintoutViewProvider(SettingsService settingsService, AudiogramParser audiogramParser,
                                             IPrintoutSettingsService commonSettingsService,
                                             IEventAggregator eventAggregator,
                                             ReadingSetVmFactory readingSetVmFactory,
                                             TestColorProvider testColorProvider,
                                             ILocalizationService localizationService, CustomLogoProvider logoProvider,
                                             IDatabaseProvider databaseProvider, PtaCalculator ptaCalculator,
                                             PhlCalculator phlCalculator, SrtProvider srtProvider,
                                             NIHLCalculator nihlCalculator,
                                             AudInformationHeaderVMBuilder audInformationHeaderVMBuilder,
                                             NormCurvesVmServiceFactory normCurvesVmServiceFactory)
        {
            this.settingsService = settingsService;
            this.audiogramParser = audiogramParser;
            this.commonSettingsService = commonSettingsService;
            this.eventAggregator = eventAggregator;
            this.readingSetVmFactory = readingSetVmFactory;
            this.testColorProvider = testColorProvider;
            this.localizationService = localizationService;
            this.logoProvider = logoProvider;
            this.databaseProvider = databaseProvider;
            this.ptaCalculator = ptaCalculator;
            this.phlCalculator = phlCalculator;
            this.srtProvider = srtProvider;
            this.nihlCalculator = nihlCalculator;
            this.audInformationHeaderVMBuilder = audInformationHeaderVMBuilder;
            this.normCurvesVmServiceFactory = normCurvesVmServiceFactory;
            // Read once at construction. If the provider later exposes a different Database, this
            // field still refers to the earlier one.
            database = databaseProvider?.Database;
        }

        public PrintoutData BuildPrintoutFrameworkElement(StagingTest test, Rect? rect = new Rect?(),
                                                          IPrintoutSettingsOverride printoutSettingsOverride = null)
        {
            // A standalone tone result view model for printing, built with only the settings,
            // parser, reading-set factory and color provider. SetTest then loads the test's
            // readings into it.
            var toneResults = new ToneResultViewModel(null, null, settingsService, null, audiogramParser,
                                                      readingSetVmFactory, testColorProvider, null, null, null, null,
                                                      null, null, null, null, null, null, null, null);
            toneResults.SetTest(test);

            // The speech view model is given toneResults.VisibleReadingSets as it stands after the
            // tone test was loaded above.
            var speechResults = new SpeechTestResultViewModel(null, null, settingsService,
                                                              toneResults.VisibleReadingSets, audiogramParser, testColorProvider, null,
                                                              null, normCurvesVmServiceFactory);
            speechResults.SetTest(test);

            // Stays null when the test data cannot be parsed, and is passed on as null in that
            // case.
            DeviceSettings currentSessionRecordDeviceSettings = null;
            if (audiogramParser.TryParse(test?.Data, out AudiometryTest testData))
            {
                currentSessionRecordDeviceSettings = testData.DeviceSettings;
            }

            // This list is handed to PrintoutData by reference, so the audiogram and comment
            // blocks added further down end up in the returned data.
            var blocks = new List<Block>();

            // The header joins the custom print data (settings and logo) with the information
            // header that is built from the test.
            PrintoutData piPrintoutData = new PrintoutData()
                                          {
                                              Blocks = blocks,
                                              HeaderTemplate = PrintingTemplatesProvider.CombinedPrintHeaderTemplate,
                                              HeaderDataContext = new CombinedPrintHeaderViewModel(
                                                                                                   new CustomDataPrintPreviewViewModel(commonSettingsService,
                                                                                                                                       logoProvider),
                                                                                                   audInformationHeaderVMBuilder.Build(test, databaseProvider,
                                                                                                                                       commonSettingsService)),

                                              FooterTemplate = PrintingTemplatesProvider.FooterTemplate,
                                              FooterDataContext = new FooterViewModel()
                                          };

            // The examiner recorded on the test is used only when the test is read-only and has
            // one; in every other case the database's currently selected examiner is used.
            // Right-to-left layout follows the current culture's TextInfo.
            audiogramPrintoutArgs = new AudiogramPrintViewModelContructorArguments
                                    {
                                        Settings = settingsService,
                                        SpeechResultsVM = speechResults,
                                        ToneResults = toneResults,
                                        CommonSettingsService = commonSettingsService,
                                        IsRightToLeftFlowDirectionLanguageSet =
                                            localizationService.GetCurrentCultureInfo()
                                                               .TextInfo.IsRightToLeft,
                                        PtaCalculator = ptaCalculator,
                                        PhlCalculator = phlCalculator,
                                        SrtProvider = srtProvider,
                                        NIHLCalculator = nihlCalculator,
                                        CurrentSessionRecordDeviceSettings = currentSessionRecordDeviceSettings,
                                        Patient = test.Patient,
                                        Examiner = test.IsReadOnly && test.Examiner != null
                                                       ? test.Examiner
                                                       : database.SelectedExaminer,
                                        LogoProvider = logoProvider,
                                        ConductionDate = test.Date,
                                        NormCurvesServiceFactory = normCurvesVmServiceFactory
                                    };

            var audView = new AudiogramPrintView();
            // Height is capped at 780 while width is not. For example, a 600 by 1000 rect gives a
            // 600 by 780 view, and no rect gives 780 by 780.
            var height = rect.HasValue ? Math.Min((int)rect.Value.Height, 780) : 780;
            // The view is measured and arranged explicitly at the target size so that it has a
            // laid-out size before it goes into the document.
            SetupAudiogramPrintView(audView,
                                        new Rect(0, 0, rect.HasValue ? rect.Value.Width : 780, height));
            audView.DataContext = new AudiogramPrintViewModel(audiogramPrintoutArgs);
            // The audiogram is always the first block of the printout.
            blocks.Add(new BlockUIContainer(audView));

            if (commonSettingsService.AddComment)
            {
                var commentDocument = FlowDocumentFactory.CreateFromString(test?.Session.Description);
                var commentText = new TextRange(commentDocument.ContentStart, commentDocument.ContentEnd);
                // A description that is empty or only a line break is treated as no comment, so no
                // empty page is added.
                if (string.IsNullOrEmpty(commentText.Text) || commentText.Text == "\r\n")
                {
                    commentDocument.Blocks.Clear();
                }

                if (commentDocument.Blocks.Count > 0)
                {
                    // The comment starts on its own page after the audiogram.
                    commentDocument.Blocks.FirstBlock.BreakPageBefore = true;
                    blocks.AddRange(commentDocument.Blocks);
                }
            }

            return piPrintoutData;
        }

        /// <summary>
        /// Only parseability of the data is checked; the settings override is not consulted here.
        /// </summary>
        public bool CanProvideView(StagingTest test, IPrintoutSettingsOverride printoutSettingsOverride = null)
        {
            return audiogramParser.CanParse(test?.Data);
        }

        /// <summary>
        /// Fixes Width and Height, runs Measure and Arrange at the print area, then invalidates the
        /// visual so it renders with the new layout.
        /// </summary>
        private void SetupAudiogramPrintView(FrameworkElement view, Rect printArea)
        {
            view.Width = printArea.Width;
            view.Height = printArea.Height;
            view.Measure(printArea.Size);
            view.Arrange(printArea);
            view.InvalidateVisual();
        }
    }
}
