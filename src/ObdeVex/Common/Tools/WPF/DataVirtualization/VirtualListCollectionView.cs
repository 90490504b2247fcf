/*
 * Collection view that leaves sorting to the underlying virtual list. On refresh it passes the
 * view's current sort descriptions to the list, announces a reset so bound controls reread every
 * item, and clears the current item by setting position -1.
 */
using System.Collections.Specialized;
using System.Windows.Data;

namespace ObdeVex.Common.Tools.WPF.DataVirtualization
{
    public class VirtualListCollectionView : ListCollectionView
    {
        private IVirtualList virtualList;

        public VirtualListCollectionView(IVirtualList collection)
         : base(collection)
        {
            virtualList = collection;
        }

        protected override void RefreshOverride()
        {
            virtualList.SetSortInternal(SortDescriptions);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            SetCurrent(null as object, -1);
        }
    }
}
