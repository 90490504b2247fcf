// Test helper: TemplateRunner.exe TEMPLATE-FILE NAME SCORE writes the HTML that part 016 builds from the
// template with a TestResultModel to standard output. It runs as a process of its own because RazorEngine 3.3
// compiles a template against every assembly loaded in the process, and the test host loads its own
// System.ValueTuple, which clashes with mscorlib; the program's process has only its own assemblies.

using System;
using System.IO;
using System.Text;
using Bralera.Common.Tools.Html;

namespace Bralera.Kiosk.HtmlBasedPrinting
{
    /// <summary>
    /// A template model; the templates' own models live in this namespace (part 023), which every
    /// template imports.
    /// </summary>
    public class TestResultModel
    {
        public string Name { get; set; }
        public int Score { get; set; }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var builder = new HtmlFromTemplateBuilder())
            {
                string html = builder.FromTemplate(File.ReadAllText(args[0]))
                    .WithUniqueTemplateKey("result")
                    .WithData(new TestResultModel { Name = args[1], Score = int.Parse(args[2]) })
                    .Build();
                Console.OutputEncoding = Encoding.UTF8;
                Console.Write(html);
            }
        }
    }
}
