/*
 * Fluent helpers that set layout defaults on a flow document and append blocks to it. Each helper
 * returns the same document so calls can be chained. The Add methods wrap their content in a
 * BlockUIContainer, either a ContentPresenter driven by a DataTemplate or a bordered TextBlock
 * heading.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Nuggets.PrintyMcPrintface
{
  public static class FlowDocumentExtensions
  {
    public static FlowDocument Initialize(this FlowDocument flowDocument, FontFamily fontFamily = null)
    {
      // A column width of double.MaxValue keeps the content in a single column instead of
      // splitting the page into several.
      flowDocument.ColumnWidth = double.MaxValue;
      flowDocument.PagePadding = new Thickness(0);
      flowDocument.FontFamily = fontFamily ?? new FontFamily("Arial");
      return flowDocument;
    }

    public static FlowDocument AddBlock(this FlowDocument flowDocument, DataTemplate dataTemplate, object content = null)
    {
      // The ContentPresenter applies the template to the content, so a block is still added when
      // content is null.
      flowDocument.Blocks.Add(new BlockUIContainer
      {
        Child = new ContentPresenter
        {
          ContentTemplate = dataTemplate,
          Content = content
        }
      });
      return flowDocument;
    }

    public static FlowDocument AddBlocks(this FlowDocument flowDocument, DataTemplate dataTemplate, IEnumerable contents)
    {
      // Adds one block per item in enumeration order, and an empty sequence leaves the document
      // unchanged.
      foreach (var content in contents)
      {
        flowDocument.AddBlock(dataTemplate, content);
      }
      return flowDocument;
    }

    public static FlowDocument AddHeading(this FlowDocument flowDocument, string text, double fontSize, FontWeight fontWeight, Thickness margin = default(Thickness), FontCapitals fontCapitals = FontCapitals.Normal)
    {
      var run = new Run(text);
      // Only this run gets the capitals setting, not the surrounding TextBlock.
      run.Typography.Capitals = fontCapitals;
      // The border draws a one-unit black rule under the heading only, and the margin sits outside
      // that rule.
      flowDocument.Blocks.Add(new BlockUIContainer
      {
        Child = new Border
        {
          BorderThickness = new Thickness(0, 0, 0, 1),
          BorderBrush = Brushes.Black,
          Margin = margin,
          Child = new TextBlock
          {
            Inlines = { run },
            TextWrapping = TextWrapping.Wrap,
            FontSize = fontSize,
            FontWeight = fontWeight
          }
        }
      });
      return flowDocument;
    }
  }
}
