using System.Diagnostics;
using System.IO;
using Xunit;

namespace ObdeVex.Tests
{
    /// <summary>
    /// A self-signed certificate made with openssl in a new temporary folder: cert.pfx with its
    /// private key (password "secret") and cert.cer with the public key.
    /// </summary>
    internal static class TestCertificate
    {
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            OpenSsl(folder, "req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -days 2 -subj /CN=Kiosk");
            OpenSsl(folder, "pkcs12 -export -in cert.pem -inkey key.pem -out cert.pfx -passout pass:secret -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1");
            OpenSsl(folder, "x509 -in cert.pem -outform der -out cert.cer");
            return folder;
        }

        private static void OpenSsl(string folder, string arguments)
        {
            var start = new ProcessStartInfo("openssl", arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }
    }
}
