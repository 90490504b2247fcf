using Prism.Events;

namespace ObdeVex.Modules.Common.Events
{
    /// <summary>
    /// The open dialog host closes.
    /// </summary>
    public class CloseMaterialDesignDialog : PubSubEvent
    {
    }
}
