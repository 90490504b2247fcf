using System.Collections.Generic;

namespace ObdeVex.Modules.Audiometer.Properties
{
    /// <summary>
    /// The audiometer connections offered by the PC850 test options dialog ("USB" or
    /// "BelveLix &lt;serial number&gt;") and the one chosen last; kept in the user settings.
    /// </summary>
    public class RememberedConnections
    {
        public List<string> Connections { get; set; } = new List<string>();

        public string DefaultConnection { get; set; }
    }
}
