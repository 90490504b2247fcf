/*
 * Renders one WPF element to a PDF or XPS file that the user picks. PrintToFile asks for a path
 * and dispatches on its extension. Both writers serialize a copy of the element onto a single
 * fixed page and write it as an XPS package. The PDF path writes that package to a temporary file
 * first and then converts it into the target file.
 */
using System.IO;
using Microsoft.Win32;
using PdfSharp.Xps;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Xps.Packaging;

namespace ObdeVex.Modules.Common.Printing
{
  public class PrintTool
  {
    private readonly UIElement xpsCanvas;

    public PrintTool(UIElement canvas)
    {
      this.xpsCanvas = canvas;
    }

    public void PrintToFile()
    {
      var dialog = new SaveFileDialog();

      dialog.FileName = "MyReport";
      dialog.DefaultExt = ".pdf";
      dialog.Filter = "PDF Documents (.pdf)|*.pdf|XPS Documents (.xps)|*.xps";

      var result = dialog.ShowDialog();

      if (result == true)
      {
        string filename = dialog.FileName;

        // The test is case-sensitive, and any name that does not end in ".xps", whatever its
        // extension, is written as PDF.
        if (filename.EndsWith(".xps"))
        {
          this.PrintToXPS(filename);
        }
        else
        {
          this.PrintToPDF(filename);
        }
      }
    }

    public void PrintToPDF(string filename)
    {
      var tempFile = Path.GetTempFileName();
      // GetTempFileName creates an empty file; deleting it leaves a unique path where XpsDocument
      // can create a fresh package.
      File.Delete(tempFile);
      var doc = CreateMyWPFControlReport(this.xpsCanvas);
      var xps = new XpsDocument(tempFile, FileAccess.ReadWrite);
      XpsDocument.CreateXpsDocumentWriter(xps).Write(doc);
      // Closing flushes and releases the package so the converter can open the finished file.
      xps.Close();

      XpsConverter.Convert(tempFile, filename, 0);

      File.Delete(tempFile);
    }

    public void PrintToXPS(string filename)
    {
      var doc = CreateMyWPFControlReport(this.xpsCanvas);
      var xps = new XpsDocument(filename, FileAccess.ReadWrite);
      XpsDocument.CreateXpsDocumentWriter(xps).Write(doc);
      xps.Close();
    }

    private static FixedDocument CreateMyWPFControlReport(UIElement controlToPrint)
    {
      var fixedDoc = new FixedDocument();
      var pageContent = new PageContent();
      var fixedPage = new FixedPage();

      // A copy of the element becomes this page's child, since the element itself may already have
      // a parent and Children.Add would throw.
      var pageElement = (UIElement)XamlReader.Parse(XamlWriter.Save(controlToPrint));
      fixedPage.Children.Add(pageElement);

      ((IAddChild)pageContent).AddChild(fixedPage);
      fixedDoc.Pages.Add(pageContent);

      return fixedDoc;
    }
  }
}
