namespace ObdeVex.Modules.Common.Tools.Storage;

/// <summary>
/// The settings of a report store that an <see cref="IFileStorageSettingsFactory"/> supplies.
/// </summary>
public class FileStorageSettings
{
    /// <summary>
    /// The folder the reports are kept in.
    /// </summary>
    public string StorageDirectoryPath { get; set; }

    /// <summary>
    /// The most files the folder keeps (IStorageLimitChecker).
    /// </summary>
    public int FilesLimit { get; set; }
}
