using System;
using System.Diagnostics;
using System.IO;

namespace ObdeVex.Common.Tools
{
    public static class IOUtilities
    {
        /// <summary>
        /// Hands an address (a web page, a "mailto:" address) to the program the system opens it
        /// with: the browser, the mail client.
        /// </summary>
        public static void OpenInternetResourceInExternalApp(string address)
        {
            Process.Start(new ProcessStartInfo(address) { UseShellExecute = true });
        }

        /// <summary>
        /// The bytes of the file at a local file address.
        /// </summary>
        public static byte[] FileToByteArray(Uri fileUri)
        {
            return File.ReadAllBytes(fileUri.LocalPath);
        }
    }
}
