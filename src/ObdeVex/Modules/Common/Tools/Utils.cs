using System;
using System.Diagnostics;
using System.IO;

namespace ObdeVex.Modules.Common.Tools
{
    public static class Utils
    {
        /// <summary>
        /// The user manual, beside the program.
        /// </summary>
        public const string ManualFileName = "Manual.pdf";

        /// <summary>
        /// Opens the user manual in the program that shows PDF files; false when the manual is not
        /// there.
        /// </summary>
        public static bool OpenManual()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ManualFileName);
            if (!File.Exists(path))
            {
                return false;
            }

            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            return true;
        }
    }
}
