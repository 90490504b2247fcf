using RazorEngine.Configuration;
using System.Collections.Generic;

namespace Bralera.Common.Tools.Html
{
    /// <summary>
    /// Engine settings for template compilation: the namespaces imported into every template. The
    /// engine references the loaded assemblies itself.
    /// </summary>
    class HtmlToolsTemplateServiceConfiguration : TemplateServiceConfiguration
    {
        public HtmlToolsTemplateServiceConfiguration()
        {
            var namespaces = new List<string>();
            namespaces.Add("Bralera.Common.Tools.Html");
            namespaces.Add("Bralera.Kiosk.HtmlBasedPrinting");

            foreach (var ns in namespaces)
            {
                Namespaces.Add(ns);
            }
        }
    }
}
