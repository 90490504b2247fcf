using Prism.Events;

namespace ObdeVex.Modules.Common.Events
{
    /// <summary>
    /// The kiosk is asked to go back to its default definition.
    /// </summary>
    public class ResetToDefaultDefinitionRequested : PubSubEvent
    {
    }
}
