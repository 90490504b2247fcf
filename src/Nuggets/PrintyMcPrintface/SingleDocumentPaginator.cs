// Missing piece of the PrintyMcPrintface library fragment, written from its callers.
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Nuggets.PrintyMcPrintface
{
  /// <summary>
  /// Lays a document's pages out inside the margins of a page of the given size, with the header in the top margin
  /// and the footer in the bottom margin. Page numbers handed to them count from 1.
  /// </summary>
  internal sealed class SingleDocumentPaginator : DocumentPaginator
  {
    private readonly DocumentPaginator source;
    private readonly Thickness margin;
    private readonly Renderable header;
    private readonly Renderable footer;
    private Size pageSize;

    public SingleDocumentPaginator(DocumentPaginator source, Size pageSize, Thickness margin, Renderable header, Renderable footer)
    {
      this.source = source;
      this.margin = margin;
      this.header = header;
      this.footer = footer;
      PageSize = pageSize;
    }

    public override bool IsPageCountValid { get { return source.IsPageCountValid; } }

    public override int PageCount { get { return source.PageCount; } }

    /// <summary>
    /// The whole page; the source document gets what the margins leave of it.
    /// </summary>
    public override Size PageSize
    {
      get { return pageSize; }
      set
      {
        pageSize = value;
        source.PageSize = new Size(value.Width - margin.Left - margin.Right, value.Height - margin.Top - margin.Bottom);
      }
    }

    public override IDocumentPaginatorSource Source { get { return source.Source; } }

    public override DocumentPage GetPage(int pageNumber)
    {
      var sourcePage = source.GetPage(pageNumber);
      var width = pageSize.Width - margin.Left - margin.Right;
      var page = new ContainerVisual();

      var body = new ContainerVisual { Transform = new TranslateTransform(margin.Left, margin.Top) };
      body.Children.Add(sourcePage.Visual);
      page.Children.Add(body);

      if (header != null)
      {
        page.Children.Add(header.Render(pageNumber + 1, PageCount, new Rect(margin.Left, 0, width, margin.Top)));
      }

      if (footer != null)
      {
        page.Children.Add(footer.Render(pageNumber + 1, PageCount, new Rect(margin.Left, pageSize.Height - margin.Bottom, width, margin.Bottom)));
      }

      return new DocumentPage(page, pageSize, new Rect(pageSize), new Rect(margin.Left, margin.Top, width, pageSize.Height - margin.Top - margin.Bottom));
    }
  }
}
