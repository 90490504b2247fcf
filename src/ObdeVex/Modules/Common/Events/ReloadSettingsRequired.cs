using Prism.Events;

namespace ObdeVex.Modules.Common.Events
{
    /// <summary>
    /// Settings changed outside the settings pages: readers load them again.
    /// </summary>
    public class ReloadSettingsRequired : PubSubEvent
    {
    }
}
