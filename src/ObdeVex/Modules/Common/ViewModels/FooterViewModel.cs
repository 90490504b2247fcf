using Nuggets.PrintyMcPrintface;

namespace ObdeVex.Modules.Common.ViewModels
{
    /// <summary>
    /// The printout footer: the page number and the number of pages, which the paginator sets
    /// before it renders the footer of each page. The values raise no change notice, so the footer
    /// of a page already laid out keeps its own number.
    /// </summary>
    public class FooterViewModel : DocumentMetaData
    {
    }
}
