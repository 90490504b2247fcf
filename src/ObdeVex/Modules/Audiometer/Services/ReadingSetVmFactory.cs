/*
 * Builds chart view models for audiometry reading sets, choosing the type from the conduction
 * type. Air and Bone sets become MaskableToneReadingSetViewModel and any other conduction type
 * becomes ToneReadingSetViewModel, both built with the tone reading-type holder and the colour
 * provider. ReadingTypeHolderProvider only bundles the tone and speech holders so they can be
 * passed in as one dependency.
 */
using System;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Model.Audiometry;

namespace ObdeVex.Modules.Audiometer.Services;

public class ReadingTypeHolderProvider
{
    /// <summary>
    /// The tone holder comes first in the parameters but is assigned second, so callers must keep
    /// the order of the arguments straight.
    /// </summary>
    public ReadingTypeHolderProvider(ReadingTypeHolder toneReadingTypeHolder,
        ReadingTypeHolder speechReadingTypeHolder)
    {
        SpeechReadingTypeHolder = speechReadingTypeHolder;
        ToneReadingTypeHolder = toneReadingTypeHolder;
    }

    public ReadingTypeHolder ToneReadingTypeHolder { get; }

    public ReadingTypeHolder SpeechReadingTypeHolder { get; }
}

public class ReadingSetVmFactory
{
    private readonly ITestColorProvider testColorProvider;
    private readonly ReadingTypeHolderProvider typeHolderProvider;

    public ReadingSetVmFactory(ReadingTypeHolderProvider typeHolderProvider, ITestColorProvider testColorProvider)
    {
        this.typeHolderProvider = typeHolderProvider;
        this.testColorProvider = testColorProvider;
    }

    public BaseReadingSetViewModel CreateReadingSetViewModel(ReadingSet readingSet,
        Action<BaseReadingSetViewModel> readingChangedCallback = null)
    {
        // A null reading set gives null, so callers must check the result before using it.
        if (readingSet == null)
            return null;

        // Only the result's type differs between the two branches; both pass the same holder,
        // colour provider and callback.
        if (readingSet.ConductionType == ConductionType.Air || readingSet.ConductionType == ConductionType.Bone)
            return new MaskableToneReadingSetViewModel(readingSet, typeHolderProvider.ToneReadingTypeHolder,
                testColorProvider, readingChangedCallback);

        return new ToneReadingSetViewModel(readingSet, typeHolderProvider.ToneReadingTypeHolder, testColorProvider,
            readingChangedCallback);
    }
}
