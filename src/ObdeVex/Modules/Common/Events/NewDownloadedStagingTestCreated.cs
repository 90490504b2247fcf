using ObdeVex.Modules.Common.Model;
using Prism.Events;

namespace ObdeVex.Modules.Common.Events
{
    /// <summary>
    /// A test downloaded from a device or made by a test run, before it becomes the main test.
    /// </summary>
    public class NewDownloadedStagingTestCreated : PubSubEvent<StagingTest>
    {
    }
}
