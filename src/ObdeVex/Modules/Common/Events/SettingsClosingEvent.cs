using Prism.Events;

namespace ObdeVex.Modules.Common.Events
{
    /// <summary>
    /// The settings dialog is closing.
    /// </summary>
    public class SettingsClosingEvent : PubSubEvent
    {
    }
}
