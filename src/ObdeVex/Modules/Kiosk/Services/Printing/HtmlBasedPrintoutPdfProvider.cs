/*
 * Turns raw audiometry test bytes into PDF printouts by filling HTML templates and converting them
 * with PdfFromHtmlBuilder. The advanced path parses the test and renders the audiogram chart to a
 * temporary PNG through an off-screen window on the WPF dispatcher. It also writes the custom logo
 * to another temporary PNG, builds header, info-box and printout models, and adds a questionnaire
 * page when answers exist. The simple path reduces both ears to one pass or refer result instead
 * of drawing a chart. Temporary images are deleted after the PDF is built, and the returned
 * FileInfo points at the output path.
 */
using Bralera.Common.Tools.Html;
using Bralera.Kiosk.HtmlBasedPrinting;
using Bralera.Kiosk.HtmlBasedPrinting.HtmlModels;
using ObdeVex.AutoTestTools;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Common.AudiometryChart;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Common.Tools.WPF;
using ObdeVex.Domain;
using ObdeVex.I18nResources.Properties;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Extensions;
using ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;

namespace ObdeVex.Modules.Kiosk.Services.Printing
{
	public class HtmlBasedPrintoutPdfProvider
	{
		private readonly AudiogramParser audiogramParser;
		private readonly IAutoTestSettingService autoTestSettingService;
		private readonly IKioskPrintoutSettingsService kioskPrintoutSettingsService;
		private readonly PhlCalculator phlCalculator;
		private readonly IPrintoutSettingsService printoutSettingsService;
		private readonly SimpleTestResultsCalculator simpleTestResultsCalculator;

		/// <summary>
		/// Template paths are relative, so File.ReadAllText resolves them against the process's
		/// current directory; each path also serves as that template's unique key.
		/// </summary>
		private string advanceTemplatePath = @"Resources/Templates/AdvancePdfTemplate.html";
		private string questionnarieTemplatePath = @"Resources/Templates/QuestionnairePdfTemplate.html";
		private string simpleTemplatePath = @"Resources/Templates/SimplePdfTemplate.html";

		public HtmlBasedPrintoutPdfProvider(AudiogramParser audiogramParser,
			IPrintoutSettingsService printoutSettingsService,
			PhlCalculator phlCalculator,
			IKioskPrintoutSettingsService kioskPrintoutSettingsService,
			SimpleTestResultsCalculator simpleTestResultsCalculator,
			IAutoTestSettingService autoTestSettingService)
		{
			this.audiogramParser = audiogramParser;
			this.printoutSettingsService = printoutSettingsService;
			this.phlCalculator = phlCalculator;
			this.kioskPrintoutSettingsService = kioskPrintoutSettingsService;
			this.simpleTestResultsCalculator = simpleTestResultsCalculator;
			this.autoTestSettingService = autoTestSettingService;
		}

		public FileInfo CreateAdvancedPdf(byte[] testData, IEnumerable<DisplayNameAndValuePair> patientData, KioskPrintoutOverrideData kioskPrintoutOverrideData, string pdfPath = null)
		{
			AudiometryTest audiometryTest;

			audiogramParser.TryParse(testData, out audiometryTest);
						
			// Each printout gets GUID-named temporary image files, so separate calls write to
			// separate image files.
			string audiomgramTempFilePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".png";
			// If the chart cannot be rendered, no PDF is made and null is returned.
			if (!TryGetPrintoutImage(audiometryTest, audiomgramTempFilePath))
				return null;

			string logoTempFilePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".png";
			if (!TrySaveLogoImage(logoTempFilePath))
				logoTempFilePath = string.Empty;

			if (string.IsNullOrWhiteSpace(pdfPath))
				pdfPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Guid.NewGuid().ToString() + ".pdf");

			// The same info-box and header models are reused on the questionnaire page, so both
			// pages show identical headers and patient boxes.
			HtmlBasedInfoBoxesModel htmlBasedInfoBoxesModel = CreateInfoBoxesModel(patientData, audiometryTest);
			HtmlBasedCustomHeaderModel htmlBasedCustomHeaderModel = CreateCustomHeaderModel(logoTempFilePath);


			HtmlBasedAdvancedPrintoutModel audiogramTemplateDataModel = CreateAdvancedPrintoutModel(audiometryTest, audiomgramTempFilePath, htmlBasedInfoBoxesModel, htmlBasedCustomHeaderModel);
			string audiogramHtmlString = FillTemplateWithDataModel(audiogramTemplateDataModel, File.ReadAllText(advanceTemplatePath), advanceTemplatePath);

			PdfFromHtmlBuilder pdfBuilder = new PdfFromHtmlBuilder();
			if (IsQuestionnariesAvailable(kioskPrintoutOverrideData))
			{
				// Questionnaire page is also needed.
				HtmlBasedQuestionnairePrintoutModel questionnaireModel = new HtmlBasedQuestionnairePrintoutModel();
				questionnaireModel.HtmlBasedCustomHeaderModel = htmlBasedCustomHeaderModel;
				questionnaireModel.HtmlBasedInfoBoxesModel = htmlBasedInfoBoxesModel;
				questionnaireModel.QuestionsAnswers = kioskPrintoutOverrideData.QuestionnaireResults;
				questionnaireModel.LocalizedStringsDict.Add("Questionnaire", Resources.Questionnaire);

				string questionnaireHtmlString = FillTemplateWithDataModel(questionnaireModel, File.ReadAllText(questionnarieTemplatePath), questionnarieTemplatePath);
				// Both HTML documents go into one PDF, audiogram page first.
				pdfBuilder.FromHtmls(new[] { audiogramHtmlString, questionnaireHtmlString }).ToOutputFile(pdfPath).Build();
			}
			else
			{
				// Only the audiogram is needed.
				pdfBuilder.FromHtml(audiogramHtmlString).ToOutputFile(pdfPath).Build();
			}

			// The images are needed only while the PDF is built, so they are removed once Build
			// returns.
			RemoveFileIfExists(logoTempFilePath);
			RemoveFileIfExists(audiomgramTempFilePath);

			return new FileInfo(pdfPath);
		}

		/// <summary>
		/// The logo is saved before the test is parsed, so a parse failure has to delete it before
		/// returning null.
		/// </summary>
		public FileInfo CreateSimplePdf(byte[] data, IEnumerable<DisplayNameAndValuePair> patientData, string pdfPath = null)
		{
			HtmlBasedSimplePrintoutModel templateModel = new HtmlBasedSimplePrintoutModel();

			string logoTempFilePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".png";
			if (!TrySaveLogoImage(logoTempFilePath))
				logoTempFilePath = string.Empty;
			templateModel.HtmlBasedCustomHeaderModel = CreateCustomHeaderModel(logoTempFilePath);

			AudiometryTest audiometryTest;
			if (!audiogramParser.TryParse(data, out audiometryTest))
			{
				RemoveFileIfExists(logoTempFilePath);
				return null;
			}

			// Only the first air-conduction set for each ear is considered; bone sets are ignored.
			ReadingSet leftEar = audiometryTest.ReadingSets.FirstOrDefault(e => e.ConductionType == ConductionType.Air && e.Ear == Ear.Left);
			ReadingSet rightEar = audiometryTest.ReadingSets.FirstOrDefault(e => e.ConductionType == ConductionType.Air && e.Ear == Ear.Right);

			// An ear with no air reading set counts as Pass. So a test with only a right ear that
			// refers yields Refer, and one with no air sets at all yields Pass.
			SimpleTestResult leftEarTestResult = SimpleTestResult.Pass, rightEarTestResult = SimpleTestResult.Pass;
			if (leftEar != null)
			{
				leftEarTestResult = simpleTestResultsCalculator.CalculateSimpleTestResult(leftEar);
			}
			if (rightEar != null)
			{
				rightEarTestResult = simpleTestResultsCalculator.CalculateSimpleTestResult(rightEar);
			}
			// Results that differ, for example Pass on one ear and refer on the other, give
			// Refer; the template then gets a non-pass because only Pass sets the flag.
			SimpleTestResult testResult = leftEarTestResult == rightEarTestResult ? leftEarTestResult : SimpleTestResult.Refer;

			templateModel.PassText = kioskPrintoutSettingsService.PassText;
			templateModel.ReferralText = kioskPrintoutSettingsService.ReferText;
			templateModel.IsSimpleTestResultPass = testResult == SimpleTestResult.Pass;
			templateModel.LocalizedStringsDict.Add("YOUR_RESULT", Resources.YOUR_RESULT);
			templateModel.LocalizedStringsDict.Add("PASSED", Resources.PASSED);
			templateModel.LocalizedStringsDict.Add("UNABLE_TO_PASS", Resources.UNABLE_TO_PASS);
			templateModel.LocalizedStringsDict.Add("YOU_PASSED", Resources.YOU_PASSED);
			templateModel.LocalizedStringsDict.Add("REFERRAL_ADVISED", Resources.REFERRAL_ADVISED);

			templateModel.HtmlBasedInfoBoxesModel = CreateInfoBoxesModel(patientData, audiometryTest);

			string pdfTemplate = FillTemplateWithDataModel(templateModel, File.ReadAllText(simpleTemplatePath), simpleTemplatePath);

			if (string.IsNullOrWhiteSpace(pdfPath))
				pdfPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Guid.NewGuid().ToString() + ".pdf");

			new PdfFromHtmlBuilder().FromHtml(pdfTemplate).ToOutputFile(pdfPath).Build();

			// The simple path never renders a chart, so only the logo needs cleanup.
			RemoveFileIfExists(logoTempFilePath);

			return new FileInfo(pdfPath);
		}

		/// <summary>
		/// Static because it uses only its arguments. All reading sets, air and bone alike, go in
		/// as thresholds together with localized ear labels.
		/// </summary>
		private static HtmlBasedAdvancedPrintoutModel CreateAdvancedPrintoutModel(AudiometryTest audiometryTest, string audiomgramTempFilePath,
			HtmlBasedInfoBoxesModel htmlBasedInfoBoxesModel,
			HtmlBasedCustomHeaderModel htmlBasedCustomHeaderModel)
		{
			Dictionary<string, string> localizedStripsDict = new Dictionary<string, string>();
						
			localizedStripsDict.Add("left_ear_Printout", Resources.Left_ear);
			localizedStripsDict.Add("right_ear_Printout", Resources.Right_ear);

			HtmlBasedAdvancedPrintoutModelBuilder modelBuilder = new HtmlBasedAdvancedPrintoutModelBuilder();

			modelBuilder
				.WithAudiogramImage(audiomgramTempFilePath)
				.WithCustomHeaderModel(htmlBasedCustomHeaderModel)
				.WithInfoBoxesModel(htmlBasedInfoBoxesModel)
				.WithThresolds(audiometryTest.ReadingSets)
				.WithLocalizedStringsDict(localizedStripsDict);

			return modelBuilder.Build();
		}

		private static bool IsQuestionnariesAvailable(KioskPrintoutOverrideData kioskPrintoutOverrideData)
		{
			// Null or empty answers mean no questionnaire page; the override data itself must not
			// be null.
			return kioskPrintoutOverrideData.QuestionnaireResults != null && kioskPrintoutOverrideData.QuestionnaireResults.Any();
		}

		private HtmlBasedCustomHeaderModel CreateCustomHeaderModel(string logoTempFilePath)
		{
			HtmlBasedCustomHeaderModelBuilder questionnaireModelBuilder = new HtmlBasedCustomHeaderModelBuilder();
			// Null header texts become empty strings before they reach the builder.
			questionnaireModelBuilder
				.WithHeaderMainText(printoutSettingsService.PrintoutHeaderText ?? string.Empty)
				.WithHeaderAdditionalText(printoutSettingsService.PrintoutAdditionalText ?? string.Empty)
				.WithLogoPath(logoTempFilePath);
			HtmlBasedCustomHeaderModel htmlBasedCustomHeaderModel = questionnaireModelBuilder.Build();
			return htmlBasedCustomHeaderModel;
		}

		private HtmlBasedInfoBoxesModel CreateInfoBoxesModel(IEnumerable<DisplayNameAndValuePair> patientData, AudiometryTest audiometryTest)
		{
			var localizedStripsDict = new Dictionary<string, string>();

			localizedStripsDict.Add("Patient_record", Resources.Patient_record);
			localizedStripsDict.Add("Test_date", Resources.Test_date);
			localizedStripsDict.Add("Patient_Printout", Resources.BEEP_patient_printout);
			localizedStripsDict.Add("Test_Details", Resources.Test_Details);
			localizedStripsDict.Add("Device_Info", Resources.Device_Info);

			HtmlBasedInfoBoxesModelBuilder modelBuilder = new HtmlBasedInfoBoxesModelBuilder();
			// The device box is shown only when the test carries device settings and the setting
			// is on. PHL is computed from air-conduction sets alone, and patientData is enumerated
			// with Select, so it must not be null.
			modelBuilder
				.WithShowDeviceBoxSetting(audiometryTest.DeviceSettings != null && kioskPrintoutSettingsService.ModelOneDetailsOnPrintout)
				.WithCalculatePhlSetting(kioskPrintoutSettingsService.CalculatePhl)
				.WitShowAverageNoiseLevelSetting(kioskPrintoutSettingsService.ShowAverageNoiseLevel)
				.WithPatientData(patientData.Select(x => new KeyValuePair<string, string>(x.DisplayName, x.Value)).ToArray())
				.WithTestDate(audiometryTest.DateOfTest)
				.WithPHL(phlCalculator.CalculatePhl(audiometryTest.ReadingSets.Where(e => e.ConductionType == ConductionType.Air)))
				.WithNoiseLevel(audiometryTest.AverageNoise)
				.WithCalibrationDate(audiometryTest.DeviceSettings?.CalibrationDate)
				.WithSerialNumber(audiometryTest.DeviceSettings?.SerialNumber)
				.WithLocalizedStringsDict(localizedStripsDict);

			HtmlBasedInfoBoxesModel infoBoxesModel = modelBuilder.Build();
			return infoBoxesModel;
		}

		private string FillTemplateWithDataModel<T>(T model, string templateString, string templateKey)
		{
			// The builder is disposed as soon as the HTML string is produced; the template path
			// passed as key keeps each template distinct.
			using (HtmlFromTemplateBuilder builder = new HtmlFromTemplateBuilder())
			{
				return builder.FromTemplate(templateString)
					.WithUniqueTemplateKey(templateKey)
					.WithData(model)
					.Build();
			}
		}

		private void RemoveFileIfExists(string path)
		{
			// Empty or whitespace paths, used for a missing logo, are skipped rather than passed
			// to File.Exists.
			if (!string.IsNullOrWhiteSpace(path) && File.Exists(path))
				File.Delete(path);
		}

		private bool TryGetPrintoutImage(AudiometryTest audiometryTest, string resultFilePath)
		{
			// Window creation and rendering must happen on the WPF UI thread, so the whole capture
			// runs synchronously through the application dispatcher and its bool result is
			// returned to the calling thread.
			return Application.Current.Dispatcher.Invoke(() =>
			{
				try
				{
					// Each reading set becomes a chart view model. Pass levels are drawn only for
					// frequencies that are both presented and have a pass level enabled, keyed by
					// frequency. A repeated frequency makes ToDictionary throw, which ends in
					// false.
					AudiogramsPair pair = new AudiogramsPair
					{
						Tests = new ObservableCollection<BaseReadingSetViewModel>(audiometryTest.ReadingSets.Select(e => new ToneReadingSetViewModel(e, new ObdeVex.Common.AudiometryChart.Model.BasicTestColorProvider()))),
						PassLevels = autoTestSettingService.Frequencies.Where(f => f.IsPresented && f.IsPassLevelEnabled).ToDictionary(t => (ushort)t.Frequency, t => t.PassLevel),
						IsPassLevelsVisible = kioskPrintoutSettingsService.IsPassLevelsVisible

					};

					MetroWindow mw = new MetroWindow
					{
						Content = pair,
						Topmost = false,
						HorizontalContentAlignment = HorizontalAlignment.Center,
						ShowTitleBar = false,
						UseNoneWindowStyle = true,
						WindowTransitionsEnabled = false,
					};

					// The window is shown so WPF lays out and renders the chart before it is
					// captured to PNG, then closed.
					mw.Show();

					FrameworkElementScreenShotProvider.SavePng(mw, resultFilePath);

					mw.Close();
				}
				catch (Exception)
				{
					// Any failure while building or capturing the chart is reported only as false.
					return false;
				}
				return true;
			});
		}

		private bool TrySaveLogoImage(string logoTempFilePath)
		{
			// No stored logo means no logo file is written.
			if (printoutSettingsService.CustomLogoAsByteArray == null)
				return false;

			try
			{
				// The bytes are decoded with System.Drawing and re-encoded as PNG; undecodable
				// data throws and is reported as false.
				using (Image image = Image.FromStream(new MemoryStream(printoutSettingsService.CustomLogoAsByteArray)))
				{
					image.Save(logoTempFilePath, ImageFormat.Png);
				}
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}
	}
}
