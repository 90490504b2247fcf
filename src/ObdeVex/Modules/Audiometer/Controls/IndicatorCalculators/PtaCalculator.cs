/*
 * Averages the air-conduction decibel readings at the frequencies that the settings service lists.
 * It returns null unless every listed frequency has a reading with a value.
 */
using System.Collections.Generic;
using System.Linq;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.Services;

namespace ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators;

public class PtaCalculator
{
    private readonly SettingsService settingsService;

    public PtaCalculator(SettingsService settings)
    {
        settingsService = settings;
    }

    public double? CalculatePTAIndicatorValue(List<ToneReadingViewModel> toneReadings)
    {
        var list = new List<double>();
        foreach (var currentPtaFrequency in settingsService.PtaFrequencies)
        {
            // Frequency is cast to int before comparing, and only the first matching
            // air-conduction reading counts.
            var toneReading = toneReadings.FirstOrDefault(t => (int)t.Frequency == currentPtaFrequency && t.SpeechReadingType == ToneSpeechReadingType.AC);

            if (toneReading is { Decibels: not null })
            {
                list.Add((double)toneReading.Decibels);
            }
        }
        // For example, frequencies of 500, 1000 and 2000 Hz read at 20, 30 and 40 dB give 30; if
        // any one is missing, the result is null.
        if (list.Count == 0 || settingsService.PtaFrequencies.Length != list.Count)
        {
            return null;
        }
        return list.Sum() / list.Count;
    }
}
