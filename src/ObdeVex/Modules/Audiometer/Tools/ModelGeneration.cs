/*
 * Converts the displayed tone reading-set view models into ReadingSet models, keeping their order.
 * Each set gets one builder carrying its ear, conduction type and aided type, with one reading
 * added per tone reading view model.
 */
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Model.Audiometry.Factories;
using System.Collections.Generic;
using System.Linq;
using ObdeVex.Model.Audiometry.ReadingTypesTranslations;
using ObdeVex.Model.Audiometry;

namespace ObdeVex.Modules.Audiometer.Tools
{
    public static class ModelGeneration
    {
        public static List<ReadingSet> GetCurrentReadingSets(IEnumerable<BaseReadingSetViewModel> visibleReadingSets)
        {
            var lreadSets = new List<ReadingSet>();
            foreach (BaseReadingSetViewModel readingSet in visibleReadingSets)
            {
                // Sets with no tone readings are skipped, so the result can hold fewer sets than
                // were passed in.
                if (readingSet.ToneReadings.Any())
                {
                    // The conduction type comes from the first reading's type alone and is applied
                    // to the whole set.
                    ConductionType conductionType =
                        ConductionTypeResolver.ResolveForTone(readingSet.ToneReadings.First().SpeechReadingType);
                    var builder = new ToneReadingSetBuilder(readingSet.Ear, conductionType, readingSet.AidedType);

                    foreach (var toneReadingVM in readingSet.ToneReadings)
                    {
                        var masked = false;
                        // Only maskable tone readings carry a masking flag; every other reading is
                        // recorded as unmasked.
                        if (toneReadingVM is MaskableToneReadingViewModel madeReadingVM)
                        {
                            masked = madeReadingVM.Masked;
                        } 
                        builder.HavingReading(toneReadingVM.SpeechReadingType, toneReadingVM.Frequency, b => 
                        {
                            b.WithDecibels(toneReadingVM.Decibels)
                            .WithMasking(masked)
                            .WithAided(toneReadingVM.AidedType)
                            .WithBsaMaskingRulesType(toneReadingVM.BsaMaskingRuleType);
                        });
                    }
                    lreadSets.Add(builder.Build());
                }
            }
               
           return lreadSets;
        }
    }
}
