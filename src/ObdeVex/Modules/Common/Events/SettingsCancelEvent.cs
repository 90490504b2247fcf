using Prism.Events;

namespace ObdeVex.Modules.Common.Events
{
    /// <summary>
    /// The settings dialog's Cancel was pressed: pages drop their unsaved values.
    /// </summary>
    public class SettingsCancelEvent : PubSubEvent
    {
    }
}
