/*
 * A list that raises collection-change notifications and can apply a sort itself, given the sort
 * descriptions of a view.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace ObdeVex.Common.Tools.WPF.DataVirtualization
{
    public interface IVirtualList : IList, INotifyCollectionChanged
    {
        void SetSortInternal(SortDescriptionCollection sortDescriptions);
    }
}
