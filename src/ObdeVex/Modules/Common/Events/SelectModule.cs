using Prism.Events;

namespace ObdeVex.Modules.Common.Events
{
    /// <summary>
    /// The test kind the user selected.
    /// </summary>
    public class SelectModule : PubSubEvent<ModuleType>
    {
    }
}
