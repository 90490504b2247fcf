using System.IO;

namespace ObdeVex.Modules.Common.Tools
{
    /// <summary>
    /// Blob storage for files
    /// </summary>
    public interface IFileStorage
    {
        /// <summary>
        /// Saves the specified stream.
        /// Will overwrite if there is a clash in file names
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="nameParams">An object containing all the different bits of a filename, in order</param>
        /// <returns>A file info of the new file</returns>
        FileInfo Save(Stream stream, params object[] nameParams);

        /// <summary>
        /// Checks for whether or not the file already exists
        /// </summary>
        bool FileExists(params object[] nameParams);
    }
}
