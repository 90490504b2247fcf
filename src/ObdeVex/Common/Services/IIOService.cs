using System.IO;

namespace ObdeVex.Common.Services
{
    /// <summary>
    /// Wraps file and dialog access behind an interface so callers do not depend on the UI.
    /// </summary>
    public interface IIOService
    {
        /// <summary>
        /// Open a stream for a file.
        /// </summary>
        Stream OpenFile(string path);

        /// <summary>
        /// Open the open dialog and assign outputFile
        /// </summary>
        /// <returns>True if they selected a file</returns>
        bool OpenFileDialog(out string outputFile, string initialDirectory, string defaultExtension);
        /// <summary>
        /// Open the select path dialog return the output path
        /// </summary>
        bool SelectPathDialog(out string outputPath, string defaultPath = null);
    }
}
