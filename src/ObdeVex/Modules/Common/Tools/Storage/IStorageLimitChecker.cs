/*
 * Contract called when a new file appears in a storage directory, with a numeric limit.
 */
namespace ObdeVex.Modules.Common.Tools.Storage;

public interface IStorageLimitChecker
{
    void HandleNewFileAppears(string storageDirectoryPath, int limit);
}
