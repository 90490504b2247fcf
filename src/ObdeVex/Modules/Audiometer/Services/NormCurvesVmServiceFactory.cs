/*
 * Turns the speech-test norm point lists held in the settings into chart view models. The
 * requested syllabication and norm type pick one of four settings lists, one per combination. The
 * returned list therefore holds at most one curve, and it is empty when the chosen list is unset
 * or has no entries.
 */
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.Models;
using System.Collections.Generic;
using System.Linq;


namespace ObdeVex.Modules.Audiometer.Services
{
    public class NormCurvesVmServiceFactory
    {
        SettingsService settings;

        public NormCurvesVmServiceFactory(SettingsService Settings)
        {
            settings = Settings;
        }

        public IEnumerable<NormCurveViewModel> CreateNormCurves(Syllabication syllabics, NormTypes normType)
        {
            var normCurveVMs = new List<NormCurveViewModel>();

            // Each branch matches a distinct pair of syllabication and norm type, so no two of
            // them can run for the same call.
            if (syllabics == Syllabication.Multi && normType == NormTypes.FreeFieldNorm && settings.FFNormMultiSyllabic != null && settings.FFNormMultiSyllabic.Any())
            {
                // Points missing either value are dropped, while an entry with Db 40 and Percent
                // 50 becomes Level 40, Percentage 50. The non-empty check runs before this filter,
                // so a list whose entries all lack a value still yields a curve, with no points.
                normCurveVMs.Add(new NormCurveViewModel(settings.FFNormMultiSyllabic.Where(e => e.Percent.HasValue && e.Db.HasValue).Select(e => new NormPointViemModel { Level = e.Db.Value, Percentage = e.Percent.Value }), NormTypes.FreeFieldNorm, Syllabication.Multi));
            }
            if (syllabics == Syllabication.Single && normType == NormTypes.FreeFieldNorm && settings.FFNormSingleSyllabic != null && settings.FFNormSingleSyllabic.Any())
            {
                normCurveVMs.Add(new NormCurveViewModel(settings.FFNormSingleSyllabic.Where(e => e.Percent.HasValue && e.Db.HasValue).Select(e => new NormPointViemModel { Level = e.Db.Value, Percentage = e.Percent.Value }), NormTypes.FreeFieldNorm, Syllabication.Single));
            }
            if (syllabics == Syllabication.Multi && normType == NormTypes.PhoneNorm && settings.PhoneNormMultiSyllabic != null && settings.PhoneNormMultiSyllabic.Any())
            {
                normCurveVMs.Add(new NormCurveViewModel(settings.PhoneNormMultiSyllabic.Where(e => e.Percent.HasValue && e.Db.HasValue).Select(e => new NormPointViemModel { Level = e.Db.Value, Percentage = e.Percent.Value }), NormTypes.PhoneNorm, Syllabication.Multi));
            }
            if (syllabics == Syllabication.Single && normType == NormTypes.PhoneNorm && settings.PhoneNormSingleSyllabic != null && settings.PhoneNormSingleSyllabic.Any())
            {
                normCurveVMs.Add(new NormCurveViewModel(settings.PhoneNormSingleSyllabic.Where(e => e.Percent.HasValue && e.Db.HasValue).Select(e => new NormPointViemModel { Level = e.Db.Value, Percentage = e.Percent.Value }), NormTypes.PhoneNorm, Syllabication.Single));
            }
            return normCurveVMs;
        }
    }
}
