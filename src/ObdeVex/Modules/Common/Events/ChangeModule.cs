using Prism.Events;

namespace ObdeVex.Modules.Common.Events
{
    /// <summary>
    /// Asks the shell to show the module of the given test kind.
    /// </summary>
    public class ChangeModule : PubSubEvent<ModuleType>
    {
    }
}
