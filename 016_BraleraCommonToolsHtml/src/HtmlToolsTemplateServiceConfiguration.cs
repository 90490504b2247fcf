using RazorEngine.Configuration;
using System.Collections.Generic;

namespace Bralera.Common.Tools.Html
{
    /// <summary>
    /// Engine settings for template compilation: the custom reference resolver plus namespaces
    /// imported into every template.
    /// </summary>
    class HtmlToolsTemplateServiceConfiguration : TemplateServiceConfiguration
    {
        public HtmlToolsTemplateServiceConfiguration()
        {
            var namespaces = new List<string>();
            namespaces.Add("Bralera.Common.Tools.Html");
            namespaces.Add("Bralera.Kiosk.HtmlBasedPrinting");

            ReferenceResolver = new HtmlToolsReferenceResolver();

            foreach (var ns in namespaces)
            {
                Namespaces.Add(ns);
            }
        }
    }
}
