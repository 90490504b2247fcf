using Prism.Events;

namespace ObdeVex.Modules.Common.Events
{
    /// <summary>
    /// The user cancelled leaving the program.
    /// </summary>
    public class ExitSoftwareCancelledEvent : PubSubEvent
    {
    }
}
