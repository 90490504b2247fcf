using System.Collections.ObjectModel;

namespace ObdeVex.Common.Tools.FilteredHeaders
{
     /// <summary>
     /// Items-source header whose keys follow the suggestion collection it is given; checked keys
     /// that remain stay checked.
     /// </summary>
     public class SuggestionItemsSourceFilteredHeader : ItemsSourceAbstractFilteredHeader
     {
          public SuggestionItemsSourceFilteredHeader(string header, ObservableCollection<string> items) : base(header, items)
          {
               items.CollectionChanged += (sender, eventArgs) => SetAllItems(items);
          }
     }
}
