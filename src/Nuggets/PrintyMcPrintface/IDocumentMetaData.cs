// Missing piece of the PrintyMcPrintface library fragment, written from its callers.
namespace Nuggets.PrintyMcPrintface
{
  /// <summary>
  /// Page position that the paginator sets on a header's or footer's data context before it renders them.
  /// </summary>
  public interface IDocumentMetaData
  {
    int PageNumber { get; set; }

    int NumberOfPages { get; set; }
  }
}
