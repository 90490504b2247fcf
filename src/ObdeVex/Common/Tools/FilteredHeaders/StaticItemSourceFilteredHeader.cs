/*
 * A concrete header that adds no members. Its items come from the list passed at construction.
 */
using System.Collections.ObjectModel;

namespace ObdeVex.Common.Tools.FilteredHeaders
{
     public class StaticItemSourceFilteredHeader : ItemsSourceAbstractFilteredHeader
     {
          public StaticItemSourceFilteredHeader(string header, ObservableCollection<string> items) : base(header, items) { }
     }
}
