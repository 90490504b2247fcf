// Missing piece of the PrintyMcPrintface library fragment, written from its callers.
using System.Windows;
using System.Windows.Controls;

namespace Nuggets.PrintyMcPrintface
{
  /// <summary>
  /// A header or footer: a template and the data context it is rendered with on every page.
  /// </summary>
  public class Renderable
  {
    public DataTemplate Template { get; set; }

    public IDocumentMetaData DataContext { get; set; }

    /// <summary>
    /// Sets the page position on the data context and lays the template out in the given area of the page.
    /// </summary>
    internal UIElement Render(int pageNumber, int numberOfPages, Rect area)
    {
      if (DataContext != null)
      {
        DataContext.PageNumber = pageNumber;
        DataContext.NumberOfPages = numberOfPages;
      }

      var presenter = new ContentPresenter { ContentTemplate = Template, Content = DataContext };
      presenter.Measure(area.Size);
      presenter.Arrange(area);
      presenter.UpdateLayout();
      return presenter;
    }
  }
}
