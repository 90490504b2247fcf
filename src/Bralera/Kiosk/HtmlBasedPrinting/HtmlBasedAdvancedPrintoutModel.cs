/*
 * Holds the data for the advanced printout. It carries the audiogram image path, the localized
 * strings, and the header and info-box sub-models. It also carries per-ear air-conduction
 * thresholds, keyed by frequency text, with dB text as values.
 */
using System.Collections.Generic;

namespace Bralera.Kiosk.HtmlBasedPrinting
{
    public class HtmlBasedAdvancedPrintoutModel
    {
        public string AudiogramImagePath { get; set; }
        public Dictionary<string, string> LocalizedStringsDict = new Dictionary<string, string>();
        public HtmlBasedCustomHeaderModel HtmlBasedCustomHeaderModel { get; set; } = new HtmlBasedCustomHeaderModel();
        public HtmlBasedInfoBoxesModel HtmlBasedInfoBoxesModel { get; set; } = new HtmlBasedInfoBoxesModel();
        public Dictionary<string, string> LeftACThresholds { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> RightACThresholds { get; set; } = new Dictionary<string, string>();
    }
}
