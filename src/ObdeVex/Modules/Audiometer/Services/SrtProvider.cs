/*
 * Keeps one unaided Phones speech reading set for each ear and syllabication, copied from the
 * locator, and computes speech reception thresholds (SRT) from them. The locator's left and right
 * speech events lead to a replace or a clear for that ear. Each change, and each held set's own
 * SrtInvalid, is raised again as this class's SrtInvalid so consumers call GetSrt again. GetSrt
 * can return the raw SRT or, given a norm syllabication and type, the SRT minus the SRT of the
 * matching norm curve from settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators;
using ObdeVex.Modules.Audiometer.Models;

namespace ObdeVex.Modules.Audiometer.Services;

public class SrtProvider
{
    private readonly ReadingSetViewModelLocator readingSetViewModelLocator;
    private readonly SettingsService settingsService;
    private SrtCalculator srtCalculator = new();
    /// <summary>
    /// ReplaceReadingSet keeps at most one entry per ear and syllabication. ClearReadingSet casts
    /// this field to List, so it must stay a List.
    /// </summary>
    private IList<SpeechReadingSetViewModel> speechReadingSets = new List<SpeechReadingSetViewModel>();

    public SrtProvider(ReadingSetViewModelLocator readingSetViewModelLocator, SettingsService settingsService)
    {
        this.readingSetViewModelLocator = readingSetViewModelLocator;
        this.settingsService = settingsService;

        if (readingSetViewModelLocator != null)
        {
            readingSetViewModelLocator.MainLeftSpeechReadingSetChanged += MainLeftSpeechReadingSetChanged;
            readingSetViewModelLocator.MainRightSpeechReadingSetChanged += MainRightSpeechReadingSetChanged;
        }
    }

    public event EventHandler SrtInvalid;

    public double? GetSrt(Ear ear, Syllabication? choosenSyllabication = null, Syllabication? normSyllabics = null,
        NormTypes? normType = null)
    {
        // Binaural has no speech set here, so it always gives null.
        if (ear == Ear.Binaural)
            return null;

        // A set matches if it has the requested syllabication or no syllabication. When
        // choosenSyllabication is null, only sets without a syllabication match, and among several
        // matches the one added first wins.
        SpeechReadingSetViewModel speechReadingSetVm = speechReadingSets.FirstOrDefault(e =>
            e.Ear == ear &&
            (e.Syllabication == choosenSyllabication ||
             e.Syllabication == null));
        if (speechReadingSetVm == null)
            return null;

        var usedSrt = GetSrt(speechReadingSetVm);
        // Without both a norm syllabication and a norm type, or without a computed SRT, the raw
        // value is returned.
        if (!usedSrt.HasValue || !normSyllabics.HasValue || !normType.HasValue)
            return usedSrt;

        // Only the four Multi/Single by FreeField/Phone pairs pick a curve; any other pair leaves
        // norm null, and GetSrt then returns null, not the raw SRT.
        NormCurvesCollection norm = null;
        if (normSyllabics == Syllabication.Multi && normType == NormTypes.FreeFieldNorm)
            norm = settingsService.FFNormMultiSyllabic;
        else if (normSyllabics == Syllabication.Multi && normType == NormTypes.PhoneNorm)
            norm = settingsService.PhoneNormMultiSyllabic;
        else if (normSyllabics == Syllabication.Single && normType == NormTypes.FreeFieldNorm)
            norm = settingsService.FFNormSingleSyllabic;
        else if (normSyllabics == Syllabication.Single && normType == NormTypes.PhoneNorm)
            norm = settingsService.PhoneNormSingleSyllabic;

        if (norm == null || !norm.Any())
            return null;
        var normSrt =
            srtCalculator.CalculateSrt(
                norm.Where(e => e.Percent.HasValue && e.Db.HasValue).Select(e =>
                    new SrtCalculationReading(e.Db.Value, e.Percent.Value, ToneSpeechReadingType.AC)));

        // A norm curve that yields no SRT falls back to the raw value. Otherwise the result is the
        // difference: a raw SRT of 40 and a norm SRT of 25 give 15.
        if (!normSrt.HasValue)
            return usedSrt;
        
        return usedSrt - normSrt;
    }
    public void RefreshSrt()
    {
        OnSrtInvalid(this, EventArgs.Empty);
    }

    private void ClearReadingSet(Ear ear)
    {
        // Unsubscribes before removing so that removed sets can no longer raise SrtInvalid here.
        foreach (var speechVM in speechReadingSets.Where(e => e.Ear == ear))
            speechVM.SrtInvalid -= OnSrtInvalid;

        ((List<SpeechReadingSetViewModel>)speechReadingSets).RemoveAll(e => e.Ear == ear);
        OnSrtInvalid(this, EventArgs.Empty);
    }

    private double? GetSrt(SpeechReadingSetViewModel speechReadingSetVM)
    {
        if (speechReadingSetVM != null)
        {
            // Leaves out Annoyance readings, aided readings and readings without decibels before
            // calculating.
            var readingsList = speechReadingSetVM.SpeechReadings.Where(e =>
                    e.SpeechReadingType != ToneSpeechReadingType.Annoyance &&
                    e.AidedType == AidedType.Unaided && e.Decibels.HasValue)
                .Select(e => new SrtCalculationReading(e.Decibels.Value, e.Percentage, e.SpeechReadingType)).ToList();
            return srtCalculator.CalculateSrt(readingsList);
        }

        // default for double? is null, the same "no SRT" result the callers check for.
        return default;
    }

    private void MainLeftSpeechReadingSetChanged(object sender, EventArgs args)
    {
        var speechReadings = readingSetViewModelLocator.LeftSpeechReadingSets;
        // An empty locator list clears this ear. Otherwise each set is offered for replacement,
        // and held sets that are no longer in the locator stay until a set with the same
        // syllabication replaces them.
        if (speechReadings == null || !speechReadings.Any())
        {
            ClearReadingSet(Ear.Left);
            return;
        }

        foreach (var speechReadingSet in speechReadings)
            ReplaceReadingSet(speechReadingSet, Ear.Left);
    }

    private void MainRightSpeechReadingSetChanged(object sender, EventArgs args)
    {
        var speechReadings = readingSetViewModelLocator.RightSpeechReadingSets;
        if (speechReadings == null || !speechReadings.Any())
        {
            ClearReadingSet(Ear.Right);
            return;
        }

        foreach (var speechReadingSet in speechReadings)
            ReplaceReadingSet(speechReadingSet, Ear.Right);
    }

    private void OnSrtInvalid(object sender, EventArgs ea)
    {
        SrtInvalid?.Invoke(this, EventArgs.Empty);
    }

    private void ReplaceReadingSet(SpeechReadingSetViewModel target, Ear ear)
    {
        // Only unaided Phones sets are kept; any other set is ignored without raising an event.
        if (target == null ||
            target.ConductionType != ConductionType.Phones ||
            target.AidedType != AidedType.Unaided)
            return;

        var existing =
            speechReadingSets.FirstOrDefault(e => e.Ear == ear && e.Syllabication == target.Syllabication);
        // The old set is unsubscribed so it stops raising invalidation. If target is that same
        // instance, it is removed and added again.
        if (existing != null)
        {
            speechReadingSets.Remove(existing);
            existing.SrtInvalid -= OnSrtInvalid;
        }

        speechReadingSets.Add(target);
        target.SrtInvalid += OnSrtInvalid;
        // Raised once for each accepted set, so one locator change with several sets raises
        // SrtInvalid several times.
        OnSrtInvalid(this, EventArgs.Empty);
    }
}
