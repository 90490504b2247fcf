/*
 * Checks the kiosk report models built through their builders, then renders them with the shipped
 * HTML templates and reads the PDF back as text. Render serializes each model to JSON and passes
 * ReportRunner.exe one triple per model: template path, model type name and JSON path. The runner
 * writes all of them into one PDF, pdftotext extracts the text, and the pages are split on form
 * feeds. Each test instance gets its own temporary folder, created in the constructor and deleted
 * recursively in Dispose. Because xUnit builds a new instance per test, images, JSON and PDFs
 * never collide across tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using Bralera.Kiosk.HtmlBasedPrinting;
using Bralera.Kiosk.HtmlBasedPrinting.HtmlModels;
using Newtonsoft.Json;
using ObdeVex.Domain;
using ObdeVex.I18nResources.Properties;
using ObdeVex.Model.Audiometry;
using Xunit;

namespace ObdeVex.Tests
{
	/// <summary>
	/// Part 023, the kiosk's result report models, and the report templates shipped with it, rendered to PDF
	/// through part 016 as the kiosk's HtmlBasedPrintoutPdfProvider (part 011) does.
	/// </summary>
	public class Part023PrintingTests : IDisposable
	{
		private readonly string folder = Path.Combine(Path.GetTempPath(), "printing-" + Guid.NewGuid().ToString("N"));

		public Part023PrintingTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Saves a blank bitmap of the given size as a PNG in the test folder. Only its width and
		/// height matter, because the header model derives the logo orientation from them.
		/// </summary>
		private string Png(int width, int height)
		{
			string path = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".png");
			using (Bitmap bitmap = new Bitmap(width, height))
			{
				bitmap.Save(path, ImageFormat.Png);
			}
			return path;
		}

		/// <summary>
		/// Every reading is an air-conduction tone with the last constructor flag false, so the
		/// threshold tests vary only frequency and level.
		/// </summary>
		private static ToneReading Tone(uint frequency, double db)
		{
			return new ToneReading(ToneSpeechReadingType.AC, db, frequency, false);
		}

		/// <summary>The info boxes as the kiosk builds them for a report.</summary>
		private static HtmlBasedInfoBoxesModel InfoBoxes(DateTime testDate)
		{
			// Both settings that feed the test details box are on, PHL is null and the noise level
			// has a fraction, so the expected rows show how a missing value and a fractional level
			// appear. The dictionary supplies the labels the templates look up by key.
			return new HtmlBasedInfoBoxesModelBuilder()
				.WithShowDeviceBoxSetting(true)
				.WithCalculatePhlSetting(true)
				.WitShowAverageNoiseLevelSetting(true)
				.WithPatientData(new[] { new KeyValuePair<string, string>("Name", "Ann Smith"), new KeyValuePair<string, string>("E-mail", "ann.smith@patients.example") })
				.WithTestDate(testDate)
				.WithPHL(null)
				.WithNoiseLevel(42.9)
				.WithCalibrationDate(new DateTime(2023, 1, 31))
				.WithSerialNumber(null)
				.WithLocalizedStringsDict(new Dictionary<string, string>
				{
					{ "Patient_record", Resources.Patient_record },
					{ "Test_date", Resources.Test_date },
					{ "Patient_Printout", "Patient" },
					{ "Test_Details", Resources.Test_Details },
					{ "Device_Info", Resources.Device_Info }
				})
				.Build();
		}

		/// <summary>
		/// Fills the shipped templates with the models (template, model pairs) and writes the pages to one PDF
		/// through tests/ReportRunner; gives the text of each page that has any.
		/// </summary>
		private string[] Render(params object[] templatesAndModels)
		{
			string pdf = Path.Combine(folder, "report.pdf");
			List<string> arguments = new List<string> { pdf };
			// Arguments come in pairs, a template name at each even index and its model right
			// after it, so the count must be even.
			for (int i = 0; i < templatesAndModels.Length; i += 2)
			{
				// Naming each JSON file by its pair index (0, 2, 4 ...) keeps every model's file
				// distinct within one render.
				string json = Path.Combine(folder, i + ".json");
				File.WriteAllText(json, JsonConvert.SerializeObject(templatesAndModels[i + 1]));
				arguments.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Templates", (string)templatesAndModels[i]));
				// The runtime type's full name lets the runner deserialize the JSON back into the
				// same model type.
				arguments.Add(templatesAndModels[i + 1].GetType().FullName);
				arguments.Add(json);
			}

			Run(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReportRunner.exe"), arguments);

			string text = Path.Combine(folder, "report.txt");
			// pdftotext ends every page with a form feed, which is why the text is split on that
			// character below.
			Run("pdftotext", new List<string> { pdf, text });
			// The piece after the final form feed is empty and is dropped, as is any page with no
			// text.
			return File.ReadAllText(text).Split('\f').Where(page => page.Length > 0).ToArray();
		}

		private static void Run(string program, List<string> arguments)
		{
			// Each argument is wrapped in double quotes, so temp paths containing spaces reach the
			// child as single arguments.
			ProcessStartInfo start = new ProcessStartInfo(program, string.Join(" ", arguments.Select(a => "\"" + a + "\"")))
			{
				UseShellExecute = false,
				RedirectStandardError = true
			};
			using (Process process = Process.Start(start))
			{
				// Standard error is read to its end before WaitForExit, so a child that fills the
				// pipe buffer is never left waiting for a reader while the test waits for it to
				// exit.
				string errors = process.StandardError.ReadToEnd();
				process.WaitForExit();
				// A non-zero exit fails the test, with the tool's error output in the message.
				Assert.True(process.ExitCode == 0, program + ": " + errors);
			}
		}

		[Fact]
		public void TheAdvancedModelTakesTheFirstAirSetOfEachEar()
		{
			// The sets cover what the builder must skip: a bone set, a second air set for the left
			// ear, and a repeated frequency inside the first air set.
			ReadingSet[] sets =
			{
				new ReadingSet(Ear.Left, ConductionType.Bone, readings: new[] { Tone(1000, 70) }),
				new ReadingSet(Ear.Left, ConductionType.Air, readings: new[] { Tone(1000, 20), Tone(2000, 30), Tone(1000, 25) }),
				new ReadingSet(Ear.Left, ConductionType.Air, readings: new[] { Tone(1000, 90) }),
				new ReadingSet(Ear.Right, ConductionType.Air, readings: new[] { Tone(500, 10) })
			};

			HtmlBasedAdvancedPrintoutModel model = new HtmlBasedAdvancedPrintoutModelBuilder().WithThresolds(sets).Build();

			// Within the first left air set the later 1000 Hz reading (25) replaces the earlier
			// one (20). The bone reading (70) and the second air set (90) never appear. Levels
			// come out as strings keyed by frequency.
			Assert.Equal(new Dictionary<string, string> { { "1000", "25" }, { "2000", "30" } }, model.LeftACThresholds);
			Assert.Equal(new Dictionary<string, string> { { "500", "10" } }, model.RightACThresholds);
		}

		[Fact]
		public void TheInfoBoxesShowTheSettingsRowsAndTheDeviceRows()
		{
			DateTime testDate = new DateTime(2024, 5, 1, 14, 30, 12);

			HtmlBasedInfoBoxesModel boxes = InfoBoxes(testDate);

			// The "g" pattern gives the test date in the current culture without its seconds.
			Assert.Equal(testDate.ToString("g", CultureInfo.CurrentCulture), boxes.TestDate);
			// A noise level of 42.9 shows as "42 dB", so the fraction is dropped rather than
			// rounded. The null PHL still gets a row, with an empty value.
			Assert.Equal(new[]
			{
				new KeyValuePair<string, string>(Resources.Average_noise_level, "42 dB"),
				new KeyValuePair<string, string>(Resources.PHL, "")
			}, boxes.TestData);
			Assert.True(boxes.ShowTestDetailsBox);
			// The calibration date uses the short "d" pattern, and the null serial number becomes
			// an empty value.
			Assert.Equal(new[]
			{
				new KeyValuePair<string, string>(Resources.BEEP_calibration_date, new DateTime(2023, 1, 31).ToString("d", CultureInfo.CurrentCulture)),
				new KeyValuePair<string, string>(Resources.Serial_number_Printout, "")
			}, boxes.DeviceData);

			// With no value to show, the test details box stays hidden though its settings are on.
			Assert.False(new HtmlBasedInfoBoxesModelBuilder().WithCalculatePhlSetting(true).WitShowAverageNoiseLevelSetting(true).Build().ShowTestDetailsBox);
		}

		[Fact]
		public void TheHeaderShowsWhenItHasSomethingAndTellsTheLogoOrientation()
		{
			// A 40×20 logo is wider than tall and counts as horizontal; the 20×40 one does not.
			HtmlBasedCustomHeaderModel wide = new HtmlBasedCustomHeaderModelBuilder().WithLogoPath(Png(40, 20)).Build();
			HtmlBasedCustomHeaderModel tall = new HtmlBasedCustomHeaderModelBuilder().WithLogoPath(Png(20, 40)).WithHeaderMainText("Hearing check").Build();
			// Whitespace-only main text together with an empty logo path counts as nothing to
			// show, so ShowHeaders is false.
			HtmlBasedCustomHeaderModel blank = new HtmlBasedCustomHeaderModelBuilder().WithHeaderMainText(" ").WithLogoPath("").Build();

			Assert.True(wide.ShowHeaders);
			Assert.True(wide.IsHorizontalLogo);
			Assert.True(tall.ShowHeaders);
			Assert.False(tall.IsHorizontalLogo);
			Assert.Equal("Hearing check", tall.HeaderMainText);
			Assert.False(blank.ShowHeaders);
		}

		[Fact]
		public void ThePatientsSimpleReportIsRenderedToPdf()
		{
			// With the pass flag false, the template must pick the failure wording and the
			// referral text and leave out the pass text.
			HtmlBasedSimplePrintoutModel model = new HtmlBasedSimplePrintoutModel
			{
				HtmlBasedCustomHeaderModel = new HtmlBasedCustomHeaderModelBuilder()
					.WithHeaderMainText("Hearing check")
					.WithHeaderAdditionalText("Bananacorp occupational health")
					.WithLogoPath(Png(80, 40))
					.Build(),
				HtmlBasedInfoBoxesModel = InfoBoxes(new DateTime(2024, 5, 1, 14, 30, 0)),
				IsSimpleTestResultPass = false,
				PassText = "Your hearing is fine.",
				ReferralText = "Please see your doctor."
			};
			// The simple template reads these keys from the model's own dictionary, which the
			// model already creates, so entries can be added directly.
			model.LocalizedStringsDict.Add("YOUR_RESULT", Resources.YOUR_RESULT);
			model.LocalizedStringsDict.Add("PASSED", Resources.PASSED);
			model.LocalizedStringsDict.Add("UNABLE_TO_PASS", Resources.UNABLE_TO_PASS);
			model.LocalizedStringsDict.Add("YOU_PASSED", Resources.YOU_PASSED);
			model.LocalizedStringsDict.Add("REFERRAL_ADVISED", Resources.REFERRAL_ADVISED);

			// Assert.Single requires the simple report to fit on exactly one page.
			string page = Assert.Single(Render("SimplePdfTemplate.html", model));

			Assert.Contains("Hearing check", page);
			Assert.Contains("Bananacorp occupational health", page);
			Assert.Contains(Resources.UNABLE_TO_PASS, page);
			Assert.Contains("Please see your doctor.", page);
			Assert.DoesNotContain("Your hearing is fine.", page);
			Assert.Contains("Ann Smith", page);
			Assert.Contains("ann.smith@patients.example", page);
			// The rendered info boxes carry the truncated noise value and the device box heading.
			Assert.Contains("42 dB", page);
			Assert.Contains(Resources.Device_Info, page);
		}

		[Fact]
		public void TheOwnersAdvancedReportAndQuestionnaireAreRenderedToPdf()
		{
			// The header and the info boxes are shared by both models, so the patient details
			// appear in both parts of the report.
			HtmlBasedCustomHeaderModel header = new HtmlBasedCustomHeaderModelBuilder().WithHeaderMainText("Hearing check").Build();
			HtmlBasedInfoBoxesModel boxes = InfoBoxes(new DateTime(2024, 5, 1, 14, 30, 0));
			HtmlBasedAdvancedPrintoutModel audiogram = new HtmlBasedAdvancedPrintoutModelBuilder()
				.WithAudiogramImage(Png(300, 200))
				.WithCustomHeaderModel(header)
				.WithInfoBoxesModel(boxes)
				.WithThresolds(new[]
				{
					new ReadingSet(Ear.Left, ConductionType.Air, readings: new[] { Tone(1000, 20), Tone(4000, 55) }),
					new ReadingSet(Ear.Right, ConductionType.Air, readings: new[] { Tone(1000, 15) })
				})
				.WithLocalizedStringsDict(new Dictionary<string, string> { { "left_ear_Printout", "Left ear" }, { "right_ear_Printout", "Right ear" } })
				.Build();
			HtmlBasedQuestionnairePrintoutModel questionnaire = new HtmlBasedQuestionnairePrintoutModel
			{
				HtmlBasedCustomHeaderModel = header,
				HtmlBasedInfoBoxesModel = boxes,
				QuestionsAnswers = new[] { new KeyValuePair<string, string>("Do you work in noise?", "Yes") }
			};
			questionnaire.LocalizedStringsDict.Add("Questionnaire", Resources.Questionnaire);

			// Both pairs go into one Render call and produce one PDF, so the pages of both
			// templates come back in order in a single array.
			string[] pages = Render("AdvancePdfTemplate.html", audiogram, "QuestionnairePdfTemplate.html", questionnaire);

			// The questionnaire starts a page of its own after the audiogram's.
			string report = string.Concat(pages.Take(pages.Length - 1));
			Assert.Contains("Ann Smith", report);
			Assert.Contains("Left ear", report);
			// The left ear's 4000 Hz threshold of 55 must reach the audiogram pages.
			Assert.Contains("4000", report);
			Assert.Contains("55", report);
			Assert.DoesNotContain(Resources.Questionnaire, report);
			Assert.Contains(Resources.Questionnaire, pages.Last());
			Assert.Contains("Do you work in noise?", pages.Last());
			Assert.Contains("Ann Smith", pages.Last());
		}
	}
}
