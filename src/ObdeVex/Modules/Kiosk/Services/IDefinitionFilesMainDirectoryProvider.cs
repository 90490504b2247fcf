namespace ObdeVex.Modules.Kiosk.Services
{
    /// <summary>
    /// Root folder for definition files.
    /// </summary>
    public interface IDefinitionFilesMainDirectoryProvider
    {
        string DefinitionsMainDirectoryPath { get; set; }
    }
}
