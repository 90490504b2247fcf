/*
 * Checks whether a file path is loadable and builds a Download from it.
 */
using ObdeVex.Domain;

namespace ObdeVex.Model
{
    public interface IAmpliFileLoader
    {
        bool CanLoad(string filePath);
        Download CreateDownload(string filePath);
    }
}
