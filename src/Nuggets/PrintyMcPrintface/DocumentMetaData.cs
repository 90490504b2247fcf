/*
 * Holds a page number and a total page count behind IDocumentMetaData.
 */
namespace Nuggets.PrintyMcPrintface
{
  public class DocumentMetaData : IDocumentMetaData
  {
    public int PageNumber { get; set; }

    public int NumberOfPages { get; set; }
  }
}
