/*
 * A free-text filter header. FilteredValue is a view of FilterText, which starts empty and is
 * stored through SetProperty.
 */
namespace ObdeVex.Common.Tools.FilteredHeaders
{
     public class TextFilteredHeader : FilteredHeader
     {
          public TextFilteredHeader(string header) : base(header) { }

          private string filterText = string.Empty;

          public override object FilteredValue
          {
               get => FilterText;
               // This is a direct cast, so a non-string value throws InvalidCastException, while
               // null is stored as null.
               set => FilterText = (string)value;
          }

          public string FilterText
          {
               get => filterText;
               set => SetProperty(ref filterText, value);
          }
     }
}
