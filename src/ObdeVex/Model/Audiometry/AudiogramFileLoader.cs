/*
 * Turns a path to a binary audiogram file into a Download. Its Test carries the file's raw bytes
 * and a fixed type id, and its title comes from decoding the same file.
 */
namespace ObdeVex.Model.Audiometry
{
    using System;
    using System.IO;
    using ObdeVex.Domain;

    public class AudiogramFileLoader : IAmpliFileLoader
    {
        #region Public Methods

        /// <summary>
        /// Case-insensitive suffix check on the whole path with no dot required; a null path
        /// throws.
        /// </summary>
        public bool CanLoad(string filePath) => filePath.ToUpper().EndsWith("BIN");

        public Download CreateDownload(string filePath)
        {
            var download = new Download();
            {
                var test = new Test();
                {
                    test.Filename = Path.GetFileName(filePath);
                    test.Data = File.ReadAllBytes(filePath);
                }

                download.Test = test;
                download.DownloadedAt = DateTime.Now;
                download.LocalPath = filePath;
                // Reads the file a second time. Translate stamps DateOfTest with DateTime.Now, so
                // the title shows when the file was decoded.
                var audiometryTest = AudiogramTestLoader.LoadFromFile(filePath);
                download.Title = "Audiogram @" + audiometryTest.DateOfTest;

                test.TypeId = StaticData.TEST_270_ID;
                test.Title = download.Title;
            }

            return download;
        }

        #endregion Public Methods
    }
}
