using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using Nuggets.PrintyMcPrintface;
using ObdeVex.Common.Tools.WPF;
using ObdeVex.Modules.Common.Model;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace ObdeVex.Modules.Common.Printing
{
    /// <summary>
    /// Lays out the printout of a staging test on A4 pages: the view provider that takes the
    /// test gives the content blocks, the header and the footer; the pages can be printed, kept
    /// as a fixed document or saved as a PDF.
    /// </summary>
    public class PrintoutBuilder
    {
        /// <summary>
        /// An A4 page in device-independent units (1/96 inch).
        /// </summary>
        public static readonly Size PageSize = new Size(793.7, 1122.5);

        /// <summary>
        /// The header is laid out in the top margin and the footer in the bottom margin; the top one
        /// leaves room for a logo and the information header.
        /// </summary>
        public static readonly Thickness PageMargin = new Thickness(48, 120, 48, 48);

        /// <summary>
        /// The resolution the pages of a PDF are drawn at.
        /// </summary>
        private const double PdfDpi = 150;

        private readonly IPrintoutViewProvider[] printoutViewProviders;

        public PrintoutBuilder(IPrintoutViewProvider[] printoutViewProviders)
        {
            this.printoutViewProviders = printoutViewProviders ?? new IPrintoutViewProvider[0];
        }

        /// <summary>
        /// The pages of the test's printout; throws when no view provider takes the test.
        /// </summary>
        public DocumentPaginator BuildPrintout(StagingTest test, IPrintoutSettingsOverride printoutSettingsOverride = null)
        {
            IPrintoutViewProvider provider = FindProvider(test, printoutSettingsOverride)
                ?? throw new InvalidOperationException("No printout view provider can print this test.");

            var printArea = new Rect(0, 0,
                PageSize.Width - PageMargin.Left - PageMargin.Right,
                PageSize.Height - PageMargin.Top - PageMargin.Bottom);
            PrintoutData data = provider.BuildPrintoutFrameworkElement(test, printArea, printoutSettingsOverride);

            var document = new FlowDocument
            {
                PagePadding = new Thickness(0),
                ColumnWidth = printArea.Width
            };
            if (data.Blocks != null)
            {
                document.Blocks.AddRange(data.Blocks.ToList());
            }

            return document.ToDocumentPaginator(PageSize, PageMargin,
                new Renderable { Template = data.HeaderTemplate, DataContext = data.HeaderDataContext },
                new Renderable { Template = data.FooterTemplate, DataContext = data.FooterDataContext });
        }

        /// <summary>
        /// The printout as a fixed document, written through an in-memory XPS package.
        /// </summary>
        public FixedDocumentSequence BuildPrintoutFixedDocumentSequence(StagingTest test, IPrintoutSettingsOverride printoutSettingsOverride = null)
        {
            DocumentPaginator paginator = BuildPrintout(test, printoutSettingsOverride);
            var stream = new MemoryStream();
            Package package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);
            var packageUri = new Uri("memorystream://printout" + Guid.NewGuid().ToString("N") + ".xps");
            PackageStore.AddPackage(packageUri, package);
            var xps = new XpsDocument(package, CompressionOption.Maximum, packageUri.AbsoluteUri);
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(xps);
            writer.Write(paginator);
            return xps.GetFixedDocumentSequence();
        }

        /// <summary>
        /// The printout as text, made by <paramref name="serializer"/> from the fixed document.
        /// </summary>
        public string BuildPrintoutSerializedFixedDocumentSequence(StagingTest test, Func<FixedDocumentSequence, string> serializer)
        {
            return serializer(BuildPrintoutFixedDocumentSequence(test));
        }

        /// <summary>
        /// Saves the printout as a PDF whose pages are pictures of the printed pages.
        /// </summary>
        public void SavePdf(StagingTest test, string filePath, IPrintoutSettingsOverride printoutSettingsOverride = null)
        {
            DocumentPaginator paginator = BuildPrintout(test, printoutSettingsOverride);
            paginator.ComputePageCount();

            using (var pdf = new PdfDocument())
            {
                for (int pageNumber = 0; pageNumber < paginator.PageCount; pageNumber++)
                {
                    DocumentPage page = paginator.GetPage(pageNumber);
                    var bitmap = new RenderTargetBitmap(
                        (int)Math.Ceiling(page.Size.Width * PdfDpi / 96),
                        (int)Math.Ceiling(page.Size.Height * PdfDpi / 96),
                        PdfDpi, PdfDpi, PixelFormats.Pbgra32);
                    bitmap.Render(page.Visual);

                    using (var png = new MemoryStream())
                    {
                        FrameworkElementScreenShotProvider.SaveAsPng(bitmap, png);
                        png.Position = 0;

                        PdfPage pdfPage = pdf.AddPage();
                        pdfPage.Width = XUnit.FromPoint(page.Size.Width * 72 / 96);
                        pdfPage.Height = XUnit.FromPoint(page.Size.Height * 72 / 96);
                        using (XGraphics graphics = XGraphics.FromPdfPage(pdfPage))
                        using (XImage image = XImage.FromStream(png))
                        {
                            graphics.DrawImage(image, 0, 0, pdfPage.Width.Point, pdfPage.Height.Point);
                        }
                    }
                }

                pdf.Save(filePath);
            }
        }

        private IPrintoutViewProvider FindProvider(StagingTest test, IPrintoutSettingsOverride printoutSettingsOverride)
        {
            return printoutViewProviders.FirstOrDefault(p => p != null && p.CanProvideView(test, printoutSettingsOverride));
        }
    }
}
