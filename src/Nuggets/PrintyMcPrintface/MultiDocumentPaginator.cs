/*
 * Presents several paginators as one document by numbering all their pages consecutively. The
 * constructor reads each source's PageCount once and builds a table from each global page number
 * to the source paginator and its local page. GetPage then looks pages up in that fixed table, so
 * later changes in the sources are not picked up.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace Nuggets.PrintyMcPrintface
{
  internal sealed class MultiDocumentPaginator : DocumentPaginator
  {
    private int pageCount;
    /// <summary>
    /// Keys are zero-based global page numbers, and values pair the source paginator with its local
    /// page index.
    /// </summary>
    private readonly IDictionary<int, Tuple<DocumentPaginator, int>> toc = new Dictionary<int, Tuple<DocumentPaginator, int>>();

    public MultiDocumentPaginator(IEnumerable<DocumentPaginator> paginators)
    {
      BuildTableOfContents(paginators);
    }

    public override bool IsPageCountValid { get { return true; } }

    public override int PageCount { get { return pageCount; } }

    public override Size PageSize { get; set; }

    public override IDocumentPaginatorSource Source
    {
      get
      {
        return null;
      }
    }

    public override DocumentPage GetPage(int pageNumber)
    {
      Tuple<DocumentPaginator, int> documentInfo;
      // Page numbers outside 0 to PageCount-1 yield DocumentPage.Missing instead of throwing.
      if (!toc.TryGetValue(pageNumber, out documentInfo))
      {
        return DocumentPage.Missing;
      }
      var paginator = documentInfo.Item1;
      var page = documentInfo.Item2;
      return paginator.GetPage(page);
    }

    public void Dispose()
    {
      foreach (var documentInfo in toc.Values)
      {
        var paginator = documentInfo.Item1;
        var page = documentInfo.Item2;
        // Fetches each mapped page again from its source and disposes it.
        paginator.GetPage(page).Dispose();
      }
    }

    private void BuildTableOfContents(IEnumerable<DocumentPaginator> paginators)
    {
      pageCount = 0;

      foreach (var paginator in paginators)
      {
        // For example, sources with 2 and 3 pages map keys 0–1 to local pages 0–1 of the first and
        // keys 2–4 to local pages 0–2 of the second.
        for (int page = 0; page < paginator.PageCount; page++)
        {
          toc.Add(pageCount, Tuple.Create(paginator, page));

          pageCount++;
        }
      }
    }
  }
}
