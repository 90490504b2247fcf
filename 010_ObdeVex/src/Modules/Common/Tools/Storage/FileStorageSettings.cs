namespace ObdeVex.Modules.Common.Tools.Storage;

/// <summary>
/// The settings of a report store that an <see cref="IFileStorageSettingsFactory"/> supplies; no
/// caller reads any member yet.
/// </summary>
public class FileStorageSettings
{
}
