/*
 * Assembles an HtmlBasedAdvancedPrintoutModel from values stored by chained With* calls, each of
 * which keeps one value and returns the same builder. Build copies the stored image, header,
 * info-box and string values across. It then turns the first left and first right air-conduction
 * reading sets into frequency-to-dB text maps. WithThresolds must be called before Build, because
 * the reading sets are queried without a null check.
 */
using System.Collections.Generic;
using System.Linq;
using ObdeVex.Model.Audiometry;
using Domain = ObdeVex.Domain;

namespace Bralera.Kiosk.HtmlBasedPrinting
{
    public class HtmlBasedAdvancedPrintoutModelBuilder
    {
        private string audiogramImagePath;
        private HtmlBasedCustomHeaderModel htmlBasedCustomHeaderModel;
        private HtmlBasedInfoBoxesModel htmlBasedInfoBoxesModel;
        /// <summary>
        /// Starts empty, so Build still hands the model a dictionary when WithLocalizedStringsDict
        /// is never called; the model then shares this same instance.
        /// </summary>
        private Dictionary<string, string> localizedStringsDict = new Dictionary<string, string>();
        private IEnumerable<ReadingSet> readingSets;

        public HtmlBasedAdvancedPrintoutModel Build()
        {

            var model = new HtmlBasedAdvancedPrintoutModel();

            model.AudiogramImagePath = audiogramImagePath;
            // A builder field left unset is copied as null, replacing the model's default header
            // or info-box instance.
            model.HtmlBasedCustomHeaderModel = htmlBasedCustomHeaderModel;
            model.HtmlBasedInfoBoxesModel = htmlBasedInfoBoxesModel;
            model.LocalizedStringsDict = localizedStringsDict;

            // Only the first set matching both the ear and air conduction is read; any further
            // matching sets are ignored.
            var lac_toneSet = readingSets.FirstOrDefault(e => e.ConductionType == ConductionType.Air && e.Ear == Domain.Ear.Left);
            if(lac_toneSet != null && lac_toneSet.Readings != null)
            {
                foreach (var r in lac_toneSet?.Readings)
                {
                    // Every reading in the set must be a ToneReading, or the cast throws. Keys are
                    // the frequency's string form, so a repeated frequency keeps the last value:
                    // 1000→20 then 1000→25 leaves "1000"→"25".
                    var o = (ToneReading)r;
                    model.LeftACThresholds[$"{o.Frequency}"] = $"{o.Db}";
                }
            }

            var rac_toneSet = readingSets.FirstOrDefault(e => e.ConductionType == ConductionType.Air && e.Ear == Domain.Ear.Right);
            if (rac_toneSet != null && rac_toneSet.Readings != null)
            {
                foreach (var r in rac_toneSet?.Readings)
                {
                    var o = (ToneReading)r;
                    model.RightACThresholds[$"{o.Frequency}"] = $"{o.Db}";
                }
            }

            return model;
        }

        public HtmlBasedAdvancedPrintoutModelBuilder WithAudiogramImage(string audiogramImagePath)
        {
            this.audiogramImagePath = audiogramImagePath;
            return this;
        }

        public HtmlBasedAdvancedPrintoutModelBuilder WithCustomHeaderModel(HtmlBasedCustomHeaderModel htmlBasedCustomHeaderModel)
        {
            this.htmlBasedCustomHeaderModel = htmlBasedCustomHeaderModel;
            return this;
        }

        public HtmlBasedAdvancedPrintoutModelBuilder WithInfoBoxesModel(HtmlBasedInfoBoxesModel htmlBasedInfoBoxesModel)
        {
            this.htmlBasedInfoBoxesModel = htmlBasedInfoBoxesModel;
            return this;
        }

        public HtmlBasedAdvancedPrintoutModelBuilder WithLocalizedStringsDict(Dictionary<string, string> localizedStringsDict)
        {
            this.localizedStringsDict = localizedStringsDict;
            return this;
        }

        public HtmlBasedAdvancedPrintoutModelBuilder WithThresolds(IEnumerable<ReadingSet> readingSets)
        {
            this.readingSets = readingSets;
            return this;
        }
    }
}
