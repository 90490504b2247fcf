using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;

namespace ObdeVex.Modules.Common.Tools
{
    /// <summary>
    /// Makes the flow documents that session comments are edited and printed in.
    /// </summary>
    public static class FlowDocumentFactory
    {
        /// <summary>
        /// A comment is stored as the XAML of its flow document; null or empty text gives an empty
        /// document, and text that is not such XAML gives a document holding the text as one
        /// paragraph.
        /// </summary>
        public static FlowDocument CreateFromString(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new FlowDocument();
            }

            try
            {
                if (XamlReader.Parse(text) is FlowDocument document)
                {
                    return document;
                }
            }
            catch (XamlParseException)
            {
            }
            catch (XmlException)
            {
            }

            return new FlowDocument(new Paragraph(new Run(text)));
        }
    }
}
