/*
 * Renders an HTML string from a Razor template through a fluent builder: FromTemplate, WithData
 * and WithUniqueTemplateKey only store their inputs. Build compiles the template under the key the
 * first time and then runs it with the model. The engine service is created per builder and
 * released by Dispose.
 */
using RazorEngine.Templating;

namespace Bralera.Common.Tools.Html
{
    public class HtmlFromTemplateBuilder : System.IDisposable
    {
        private object dataModel;
        private System.Type dataModelType;
        private string htmlTemplate;
        private ITemplateService razorEngineService;
        private string uniqueTemplateKey;

        public HtmlFromTemplateBuilder()
        {
            var config = new HtmlToolsTemplateServiceConfiguration();
            razorEngineService = new TemplateService(config);
        }

        /// <summary>
        /// Once a key is compiled, later calls with that key reuse the cached template. Changing
        /// the template or the model type afterwards then has no effect.
        /// </summary>
        public string Build()
        {
            if (!razorEngineService.HasTemplate(uniqueTemplateKey))
                razorEngineService.Compile(htmlTemplate, dataModelType, uniqueTemplateKey);
            return razorEngineService.Run(uniqueTemplateKey, dataModel, null);
        }

        public void Dispose()
        {
            razorEngineService.Dispose();
        }

        public HtmlFromTemplateBuilder FromTemplate(string htmlTemplate)
        {
            this.htmlTemplate = htmlTemplate;
            return this;
        }

        public HtmlFromTemplateBuilder WithData<T>(T dataModel)
        {
            this.dataModel = dataModel;
            // The template is compiled against the static type T, not the runtime type of the
            // object passed in.
            this.dataModelType = typeof(T);
            return this;
        }

        public HtmlFromTemplateBuilder WithUniqueTemplateKey(string uniqueTemplateKey)
        {
            this.uniqueTemplateKey = uniqueTemplateKey;
            return this;
        }
    }
}
