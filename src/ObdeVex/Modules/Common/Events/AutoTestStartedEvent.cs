using Prism.Events;

namespace ObdeVex.Modules.Common.Events
{
    /// <summary>
    /// An automatic test has started.
    /// </summary>
    public class AutoTestStartedEvent : PubSubEvent
    {
    }
}
