/*
 * Checks the HTML tools: a template run in the separate TemplateRunner process is filled with
 * model values, and PdfFromHtmlBuilder turns several HTML strings into one PDF with one page each.
 * The static constructor has to run before any PDF is built, because it sets the font resolver
 * once for the whole process.
 */
using System;
using System.Diagnostics;
using System.IO;
using Bralera.Common.Tools.Html;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace ObdeVex.Tests
{
    public class Part016HtmlTests
    {
        static Part016HtmlTests()
        {
            // PDFsharp's GDI build reads fonts through Win32; off Windows it takes them from a
            // font resolver, here the DejaVu fonts.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT && GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new ReportRunner.Program.DejaVuFontResolver();
        }

        /// <summary>
        /// The template is filled by tests/TemplateRunner in a process of its own (it says why).
        /// </summary>
        [Fact]
        public void TemplateIsFilledWithTheModel()
        {
            string template = Path.GetTempFileName();
            File.WriteAllText(template, "<h1>@Model.Name</h1><p>@Model.Score dB</p>");
            // The runner sits beside the test assembly; the template path and the name are quoted
            // so that spaces and the ampersand reach it as single arguments.
            var start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TemplateRunner.exe"), "\"" + template + "\" \"Ann & Bob\" 25")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = System.Text.Encoding.UTF8
            };
            using (Process runner = Process.Start(start))
            {
                // Standard output is read to its end before WaitForExit, so the runner can write
                // everything before the test waits on it.
                string html = runner.StandardOutput.ReadToEnd();
                string errors = runner.StandardError.ReadToEnd();
                runner.WaitForExit();

                // On failure, the runner's error output becomes the assert message.
                Assert.True(runner.ExitCode == 0, errors);
                // The & in the model value has to come out HTML-encoded.
                Assert.Equal("<h1>Ann &amp; Bob</h1><p>25 dB</p>", html);
            }
        }

        [Fact]
        public void PdfHoldsEveryHtmlAndOverwritesTheFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pdf");
            // The file already exists with other content, so Build has to overwrite it for the PDF
            // to open below.
            File.WriteAllText(path, "old content that is longer than nothing");

            FileInfo file = new PdfFromHtmlBuilder()
                .FromHtmls(new[] { "<h1>Page one</h1>", "<h1>Page two</h1>" })
                .ToOutputFile(path)
                .WithPageSize("a5")
                .Build();

            using (PdfDocument pdf = PdfReader.Open(file.FullName, PdfDocumentOpenMode.ReadOnly))
            {
                Assert.Equal(2, pdf.PageCount);
            }
            // Empty HTML and a missing output file are both refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => new PdfFromHtmlBuilder().FromHtml("").ToOutputFile(path).Build());
            Assert.Throws<ArgumentException>(() => new PdfFromHtmlBuilder().FromHtml("<p>x</p>").Build());
        }
    }
}
