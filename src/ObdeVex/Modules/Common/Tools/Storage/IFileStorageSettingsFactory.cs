/*
 * Contract that supplies the file storage settings each time it is asked.
 */
namespace ObdeVex.Modules.Common.Tools.Storage;

public interface IFileStorageSettingsFactory
{
    FileStorageSettings GetSettings();
}
