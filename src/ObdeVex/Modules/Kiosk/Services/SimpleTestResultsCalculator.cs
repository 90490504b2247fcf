using ObdeVex.AutoTestTools.Services;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Extensions;
using ObdeVex.Modules.Kiosk.Enums;
using System;
using System.Linq;

namespace ObdeVex.Modules.Kiosk.Services
{
	/// <summary>
	/// Простой калькулятор результатов
	/// </summary>
	public class SimpleTestResultsCalculator
	{
		private readonly IAutoTestSettingService autoTestSettingService;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="autoTestSettingService"></param>
		public SimpleTestResultsCalculator(IAutoTestSettingService autoTestSettingService)
		{
			this.autoTestSettingService = autoTestSettingService;
		}

		/// <summary>
		/// Расчитать простой результат
		/// </summary>
		/// <param name="test"></param>
		/// <returns></returns>
		public SimpleTestResult CalculateSimpleTestResult(ReadingSet test)
		{
			if (test is null)
			{
				throw new ArgumentNullException(nameof(test));
			}

			// A reading set with no readings counts as a pass.
			if (!test.Readings.Any())
			{
				return SimpleTestResult.Pass;
			}

			var maxNoHitsCount = 0;
			// Only frequencies marked as presented are counted. A frequency missing from the
			// readings, with no dB value, or with a no-response reading (stored at the maximum test
			// level), adds nothing.
			foreach (var freqPresentationSetting in autoTestSettingService.Frequencies.Where(e => e.IsPresented))
			{
				if (test.GetFrequencyToLevelMap().ContainsKey((uint)freqPresentationSetting.Frequency))
				{
					var reading = test.GetFrequencyToLevelMap()[(uint)freqPresentationSetting.Frequency];
					if (reading.Db.HasValue && reading.ToneSpeechReadingType != ToneSpeechReadingType.ACNoResponse)
					{
						// When a pass level is set, a reading above it is skipped. For example,
						// with PassLevel 25, a reading of 30 dB is not counted and a reading of 20
						// dB is counted.
						if (freqPresentationSetting.IsPassLevelEnabled && !(reading.Db <= freqPresentationSetting.PassLevel))
						{
							continue;
						}

						maxNoHitsCount++;
					}
				}
			}

			// Refer when fewer frequencies were counted than SimpleResultsPassCount. For example,
			// with 3 counted and a pass count of 4, the result is Refer.
			if (maxNoHitsCount < autoTestSettingService.SimpleResultsPassCount)
			{
				return SimpleTestResult.Refer;
			}
			else
			{
				return SimpleTestResult.Pass;
			}
		}
	}
}
