/*
 * Data for a printout's device, patient and test-detail boxes, each held as label/value pairs,
 * plus visibility flags and the formatted test date.
 */
using System.Collections.Generic;

namespace Bralera.Kiosk.HtmlBasedPrinting
{
    public class HtmlBasedInfoBoxesModel
    {
        /// <summary>
        /// Defaults are empty collections, but HtmlBasedInfoBoxesModelBuilder may assign null to
        /// PatientData.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> DeviceData { get; set; } = new KeyValuePair<string, string>[0];
        public IEnumerable<KeyValuePair<string, string>> PatientData { get; set; } = new KeyValuePair<string, string>[0];
        public Dictionary<string, string> LocalizedStringsDict = new Dictionary<string, string>();
        public bool ShowDeviceDataBox { get; set; }
        public bool ShowTestDetailsBox { get; set; }
        public List<KeyValuePair<string, string>> TestData { get; set; } = new List<KeyValuePair<string, string>>();
        public string TestDate { get; set; }
    }
}
