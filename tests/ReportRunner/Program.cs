// Test helper: ReportRunner.exe OUTPUT-PDF (TEMPLATE MODEL-TYPE MODEL-JSON-FILE)... does what the kiosk's
// HtmlBasedPrintoutPdfProvider (part 011) does with its report models: fills each template with its part 023
// model through part 016 (the template path is the template's key), and writes the pages, in order, to one PDF
// through part 016. It runs as a process of its own for the reason tests/TemplateRunner gives.

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Bralera.Common.Tools.Html;
using Bralera.Kiosk.HtmlBasedPrinting;
using Newtonsoft.Json;
using PdfSharp.Fonts;

namespace ReportRunner
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // PDFsharp's GDI build reads fonts through Win32; off Windows it takes them from a font resolver.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                GlobalFontSettings.FontResolver = new DejaVuFontResolver();

            List<string> htmls = new List<string>();
            for (int i = 1; i + 2 < args.Length; i += 3)
            {
                Type modelType = typeof(HtmlBasedSimplePrintoutModel).Assembly.GetType(args[i + 1], true);
                object model = JsonConvert.DeserializeObject(File.ReadAllText(args[i + 2]), modelType);
                MethodInfo fill = typeof(Program).GetMethod(nameof(FillTemplateWithDataModel), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(modelType);
                htmls.Add((string)fill.Invoke(null, new[] { model, File.ReadAllText(args[i]), args[i] }));
            }

            new PdfFromHtmlBuilder().FromHtmls(htmls.ToArray()).ToOutputFile(args[0]).Build();
        }

        private static string FillTemplateWithDataModel<T>(T model, string templateString, string templateKey)
        {
            using (HtmlFromTemplateBuilder builder = new HtmlFromTemplateBuilder())
            {
                return builder.FromTemplate(templateString)
                    .WithUniqueTemplateKey(templateKey)
                    .WithData(model)
                    .Build();
            }
        }

        /// <summary>
        /// Gives every font family as DejaVu Sans, in its bold and oblique faces (also to Part016HtmlTests).
        /// </summary>
        public class DejaVuFontResolver : IFontResolver
        {
            private const string Folder = "/usr/share/fonts/truetype/dejavu/";

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                return new FontResolverInfo("DejaVuSans" + (isBold || isItalic ? "-" : "") + (isBold ? "Bold" : "") + (isItalic ? "Oblique" : ""));
            }

            public byte[] GetFont(string faceName)
            {
                return File.ReadAllBytes(Folder + faceName + ".ttf");
            }
        }
    }
}
