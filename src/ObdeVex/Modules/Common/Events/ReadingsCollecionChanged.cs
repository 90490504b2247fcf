using ObdeVex.Modules.Common.Model;
using Prism.Events;

namespace ObdeVex.Modules.Common.Events
{
    /// <summary>
    /// The readings of a test were edited.
    /// </summary>
    public class ReadingsCollecionChanged : PubSubEvent<StagingTest>
    {
    }
}
