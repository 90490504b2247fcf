/*
 * Data for the simple printout: a pass flag, pass and referral texts, localized strings, and
 * header and info-box sub-models. The sub-models start as new empty instances rather than null.
 */
using System.Collections.Generic;

namespace Bralera.Kiosk.HtmlBasedPrinting
{
    public class HtmlBasedSimplePrintoutModel
    {
        public bool IsSimpleTestResultPass { get; set; }
        public Dictionary<string, string> LocalizedStringsDict = new Dictionary<string, string>();
        public string PassText { get; set; }
        public string ReferralText { get; set; }
        public HtmlBasedCustomHeaderModel HtmlBasedCustomHeaderModel { get; set; } = new HtmlBasedCustomHeaderModel();
        public HtmlBasedInfoBoxesModel HtmlBasedInfoBoxesModel { get; set; } = new HtmlBasedInfoBoxesModel();
    }
}
