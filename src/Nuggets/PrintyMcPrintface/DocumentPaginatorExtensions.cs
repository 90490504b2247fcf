/*
 * Extension methods that wrap a flow document in a SingleDocumentPaginator carrying page size,
 * margin, header and footer, or combine several paginators into one MultiDocumentPaginator.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace Nuggets.PrintyMcPrintface
{
  internal static class DocumentPaginatorExtensions
  {
    public static DocumentPaginator ToDocumentPaginator(this FlowDocument flowDocument, Size pageSize, Thickness margin, Renderable header, Renderable footer)
    {
      // The cast is needed because FlowDocument implements the DocumentPaginator property
      // explicitly.
      return new SingleDocumentPaginator(((IDocumentPaginatorSource)flowDocument).DocumentPaginator, pageSize, margin, header, footer);
    }

    public static DocumentPaginator ToDocumentPaginator(this IEnumerable<DocumentPaginator> documentPaginators)
    {
      return new MultiDocumentPaginator(documentPaginators);
    }
  }
}
