/*
 * Converts one or more HTML strings into a single PDF file through a fluent builder whose setters
 * only store values. Build checks the input and renders the first HTML into a new document. It
 * then appends pages for each further HTML with the same page size, margin and style sheet, and
 * saves the result to the output path. Defaults are A4 and a margin of 20.
 */
using PdfSharp.Pdf;
using System;
using System.IO;
using TheArtOfDev.HtmlRenderer.PdfSharp;

namespace Bralera.Common.Tools.Html
{
    public class PdfFromHtmlBuilder
    {
        private int margin = 20;
        private string[] htmls;
        private string outputFilePath;
        private string pageSize = "A4";
        private string styleSheet;

        public FileInfo Build()
        {
            // Only the first entry is checked for emptiness; later entries are passed on as given.
            if (htmls == null || htmls.Length == 0 || string.IsNullOrEmpty(htmls[0]))
            {
                throw new ArgumentException("Html can't be empty");
            }
            if (string.IsNullOrWhiteSpace(outputFilePath))
            {
                throw new ArgumentException("OutputFilePath can't be empty");
            }
            PdfDocument pdf = PdfGenerator.GeneratePdf(htmls[0], TakePageSize(pageSize), margin, null, (s, e) => e.SetStyleSheet = styleSheet);
            for (int i = 1; i < htmls.Length; i++)
            {
                PdfGenerator.AddPdfPages(pdf, htmls[i], TakePageSize(pageSize), margin, null, (s, e) => e.SetStyleSheet = styleSheet);
            }
            // FileMode.Create overwrites any existing file at the path.
            using (FileStream fs = new FileStream(outputFilePath, FileMode.Create))
            {
                pdf.Save(fs);
            }
            return new FileInfo(outputFilePath);
        }
        public PdfFromHtmlBuilder FromHtml(string html)
        {
            htmls = new[] { html };
            return this;
        }

        public PdfFromHtmlBuilder FromHtmls(string[] htmls)
        {
            this.htmls = htmls;
            return this;
        }

        public PdfFromHtmlBuilder ToOutputFile(string outputFilePath)
        {
            this.outputFilePath = outputFilePath;
            return this;
        }

        public PdfFromHtmlBuilder WithMargin(int margin)
        {
            this.margin = margin;
            return this;
        }

        public PdfFromHtmlBuilder WithPageSize(string pageSize)
        {
            this.pageSize = pageSize;
            return this;
        }

        public PdfFromHtmlBuilder WithStyleSheet(string styleSheet)
        {
            this.styleSheet = styleSheet;
            return this;
        }

        /// <summary>
        /// Parsing ignores case, so "letter" yields Letter. Any failure, such as "foo" or null,
        /// falls back to A4.
        /// </summary>
        private PdfSharp.PageSize TakePageSize(string pageSize)
        {
            try
            {
                return (PdfSharp.PageSize)Enum.Parse(typeof(PdfSharp.PageSize), pageSize, true);
            }
            catch (Exception)
            {
                return PdfSharp.PageSize.A4;
            }
        }
    }
}
