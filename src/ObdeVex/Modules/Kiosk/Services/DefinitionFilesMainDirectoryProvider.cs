/*
 * Holds the main definitions directory path, given at construction and settable later, which
 * KioskAppDefinitionsService reads as the source folder of bundled workflows.
 */
namespace ObdeVex.Modules.Kiosk.Services
{
    public class DefinitionFilesMainDirectoryProvider : IDefinitionFilesMainDirectoryProvider
    {
        public DefinitionFilesMainDirectoryProvider(string definitionsMainDirectoryPath)
        {
            this.DefinitionsMainDirectoryPath = definitionsMainDirectoryPath;
        }

        public string DefinitionsMainDirectoryPath { get; set; }
    }
}
