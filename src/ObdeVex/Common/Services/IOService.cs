/*
 * Wraps file access and the Windows Forms file and folder dialogs behind IIOService. Each dialog
 * is created, shown modally and disposed within one call. The chosen path comes back through an
 * out parameter, and the bool result says whether the user confirmed.
 */
using System.IO;
using System.Windows.Forms;

namespace ObdeVex.Common.Services
{

    public class IOService : IIOService
    {
        public Stream OpenFile(string path)
        {
            // FileMode.Open throws if the file does not exist, and this overload opens for reading
            // and writing; the caller owns the returned stream and must dispose it.
            return File.Open(path, FileMode.Open);
        }

        public bool OpenFileDialog(out string outputFile, string initialDirectory, string defaultExtension)
        {
            using (OpenFileDialog OpenFileDialog1 = new OpenFileDialog())
            {
                OpenFileDialog1.DefaultExt = defaultExtension;
                OpenFileDialog1.InitialDirectory = initialDirectory;
                DialogResult dialogResult = OpenFileDialog1.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    outputFile = OpenFileDialog1.FileName;
                    return true;
                }
                // On any result other than OK the out value is an empty string.
                outputFile = string.Empty;
                return false;
            }
        }

        public bool SelectPathDialog(out string outputPath, string defaultPath = null)
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                // A null defaultPath leaves the dialog's own starting folder in place.
                if (defaultPath != null) { fbd.SelectedPath = defaultPath; }
                DialogResult result = fbd.ShowDialog();

                if (result == DialogResult.OK)
                {
                    outputPath = fbd.SelectedPath;
                    return true;
                }
                
            }
            outputPath = string.Empty;
            return false;
        }
    }
}
