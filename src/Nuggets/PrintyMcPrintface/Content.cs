/*
 * Bundles a header and footer renderable with the flow document that holds the body blocks.
 */
using System.Windows.Documents;

namespace Nuggets.PrintyMcPrintface
{
  public class Content
  {
    public Renderable Header { get; set; }

    public FlowDocument Blocks { get; set; }

    public Renderable Footer { get; set; }
  }
}
