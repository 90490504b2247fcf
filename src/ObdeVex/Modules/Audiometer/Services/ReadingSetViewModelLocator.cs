/*
 * Holds the main tone reading set for each ear and binaural, plus left and right lists of speech
 * reading sets, and raises a per-slot change event whenever one of them changes. Tone sets are
 * swapped through properties, while speech lists are changed through the add, remove and clear
 * methods. Listeners such as SrtProvider react to an event by reading the list again rather than
 * getting the change itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVex.Common.AudiometryChart.ViewModels;

namespace ObdeVex.Modules.Audiometer.Services;

public class ReadingSetViewModelLocator
{
    private IList<SpeechReadingSetViewModel> binauralSpeech = new List<SpeechReadingSetViewModel>();
    private MaskableToneReadingSetViewModel binaural;
    /// <summary>
    /// Exposed as-is through LeftSpeechReadingSets, so readers see live contents and later changes.
    /// </summary>
    private IList<SpeechReadingSetViewModel> leftSpeech = new List<SpeechReadingSetViewModel>();
    private MaskableToneReadingSetViewModel left;
    private IList<SpeechReadingSetViewModel> rightSpeech = new List<SpeechReadingSetViewModel>();
    private MaskableToneReadingSetViewModel right;

    public event EventHandler MainBinauralToneReadingSetChanged;

    public virtual event EventHandler MainLeftSpeechReadingSetChanged;

    public event EventHandler MainLeftToneReadingSetChanged;

    public virtual event EventHandler MainRightSpeechReadingSetChanged;

    public event EventHandler MainRightToneReadingSetChanged;

    public virtual IEnumerable<SpeechReadingSetViewModel> LeftSpeechReadingSets => leftSpeech;

    public MaskableToneReadingSetViewModel MainBinauralToneReadingSet
    {
        get => binaural;
        set
        {
            // Compares references, so assigning the same instance again raises no event, while
            // assigning null after a set raises one.
            if (binaural != value)
            {
                binaural = value;
                MainBinauralToneReadingSetChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public MaskableToneReadingSetViewModel MainLeftToneReadingSet
    {
        get => left;
        set
        {
            if (left != value)
            {
                left = value;
                MainLeftToneReadingSetChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public MaskableToneReadingSetViewModel MainRightToneReadingSet
    {
        get => right;
        set
        {
            if (right != value)
            {
                right = value;
                MainRightToneReadingSetChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public virtual IEnumerable<SpeechReadingSetViewModel> RightSpeechReadingSets => rightSpeech;

    /// <summary>
    /// A null or empty input returns without raising the event, so listeners are only told when
    /// something was added.
    /// </summary>
    public void AddToLeftSpeech(IEnumerable<SpeechReadingSetViewModel> speechReadingSetViewModels)
    {
        if (speechReadingSetViewModels == null || !speechReadingSetViewModels.Any())
            return;

        // The list takes duplicates, so adding a set that is already held stores it twice.
        foreach (var speech in speechReadingSetViewModels)
            leftSpeech.Add(speech);

        MainLeftSpeechReadingSetChanged?.Invoke(this, EventArgs.Empty);
    }

    public void AddToRightSpeech(IEnumerable<SpeechReadingSetViewModel> speechReadingSetViewModels)
    {
        if (speechReadingSetViewModels == null || !speechReadingSetViewModels.Any())
            return;

        foreach (var speech in speechReadingSetViewModels)
            rightSpeech.Add(speech);

        MainRightSpeechReadingSetChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Raises the event even when the list was already empty.
    /// </summary>
    public void ClearLeftSpeechCollection()
    {
        leftSpeech.Clear();
        MainLeftSpeechReadingSetChanged?.Invoke(this, EventArgs.Empty);
    }

    public void ClearRightSpeechCollection()
    {
        rightSpeech.Clear();
        MainRightSpeechReadingSetChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Sets that are not held are skipped, but the event is still raised once for any non-empty
    /// input.
    /// </summary>
    public void RemoveFromLeftSpeech(IEnumerable<SpeechReadingSetViewModel> speechReadingSetViewModels)
    {
        if (speechReadingSetViewModels == null || !speechReadingSetViewModels.Any())
            return;

        // List.Remove drops only the first match, so a set that was added twice keeps one copy.
        foreach (var speech in speechReadingSetViewModels)
            leftSpeech.Remove(speech);

        MainLeftSpeechReadingSetChanged?.Invoke(this, EventArgs.Empty);
    }
}
