using ObdeVex.Modules.Common.Model;
using Prism.Events;

namespace ObdeVex.Modules.Common.Events
{
    /// <summary>
    /// The data of a test being made was rewritten (a running auto test).
    /// </summary>
    public class StagingTestUpdated : PubSubEvent<StagingTest>
    {
    }
}
