using Prism.Events;

namespace ObdeVex.Modules.Common.Events
{
    /// <summary>
    /// Every settings page has stored its values.
    /// </summary>
    public class SettingsSaveCompletedEvent : PubSubEvent
    {
    }
}
