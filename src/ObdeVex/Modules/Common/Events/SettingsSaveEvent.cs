using Prism.Events;

namespace ObdeVex.Modules.Common.Events
{
    /// <summary>
    /// The settings dialog's Save was pressed: each settings page stores its values.
    /// </summary>
    public class SettingsSaveEvent : PubSubEvent
    {
    }
}
