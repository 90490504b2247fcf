/*
 * Create stores the three callbacks, and Observe hooks a collection. The items already present get
 * the item-change handler, and optionally onAdded as well. Later collection changes go to
 * TargetCollectionChanged, which unsubscribes removed items before calling onRemoved and
 * subscribes added items before calling onAdded.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace ObdeVex.Common.Tools
{
    /// <summary>
    /// Reports the items added to and removed from an observable collection, and the property changes
    /// of the items it holds, through three callbacks.
    /// </summary>
    public class ObservableCollectionSimplifiedWrapper<T> : IFluentBuilderObserve<T> where T : INotifyPropertyChanged
    {
        private readonly Action<T> onAdded;
        private readonly PropertyChangedEventHandler onItemChanged;
        private readonly Action<T> onRemoved;

        /// <summary>
        /// Private, so instances come only from Create.
        /// </summary>
        private ObservableCollectionSimplifiedWrapper(Action<T> onAdded, Action<T> onRemoved, PropertyChangedEventHandler onItemChanged)
        {
            this.onAdded = onAdded;
            this.onRemoved = onRemoved;
            this.onItemChanged = onItemChanged;
        }

        public static IFluentBuilderObserve<T> Create(Action<T> onAdded, Action<T> onRemoved, PropertyChangedEventHandler onItemChanged)
        {
            return new ObservableCollectionSimplifiedWrapper<T>(onAdded, onRemoved, onItemChanged);
        }

        public ObservableCollectionSimplifiedWrapper<T> Observe(ObservableCollection<T> target, bool raiseOnAddForExistingElements = default)
        {
            foreach (T item in target)
            {
                item.PropertyChanged += onItemChanged;
                // By default the items already present are hooked for property changes, and
                // onAdded runs for them only when the flag is true.
                if (raiseOnAddForExistingElements)
                {
                    onAdded(item);
                }
            }

            target.CollectionChanged += TargetCollectionChanged;
            return this;
        }

        private void TargetCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Old items are handled before new ones, so a replace reports the removal first, and
            // the swapped-out item stops raising changes before the new one is announced.
            if (e.OldItems != null)
            {
                foreach (T item in e.OldItems)
                {
                    item.PropertyChanged -= onItemChanged;
                    onRemoved(item);
                }
            }

            if (e.NewItems != null)
            {
                foreach (T item in e.NewItems)
                {
                    item.PropertyChanged += onItemChanged;
                    onAdded(item);
                }
            }
        }
    }
}
