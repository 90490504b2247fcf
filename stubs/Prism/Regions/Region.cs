// Stand-in for Prism's Region (the Prism library is not served here), written from its callers.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Prism.Regions
{
    /// <summary>
    /// A named place in the UI that holds views. A region made for a ContentControl or a Selector
    /// shows one active view at a time; a region made for another ItemsControl shows all its views.
    /// Activating a view sets <see cref="IActiveAware.IsActive"/> on the view and on its DataContext.
    /// </summary>
    public class Region : IRegion
    {
        private readonly ViewsCollection views = new ViewsCollection();
        private readonly bool singleActive;

        internal Region(string name, RegionManager regionManager, bool singleActive)
        {
            Name = name;
            RegionManager = regionManager;
            this.singleActive = singleActive;
        }

        public string Name { get; }

        public IViewsCollection Views => views;

        /// <summary>The active views, in the order they were activated.</summary>
        internal ObservableCollection<object> ActiveViews { get; } = new ObservableCollection<object>();

        internal RegionManager RegionManager { get; }

        /// <summary>
        /// Adds the view in its sort place. A view that is a DependencyObject without a region manager
        /// of its own gets this region's manager, so the regions its XAML declares can be created.
        /// </summary>
        public IRegionManager Add(object view)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }
            if (views.Contains(view))
            {
                throw new InvalidOperationException("The view is already in the region '" + Name + "'.");
            }
            if (view is DependencyObject element && Regions.RegionManager.GetRegionManager(element) == null)
            {
                Regions.RegionManager.SetRegionManager(element, RegionManager);
            }

            views.Insert(SortIndex(view), view);
            if (!singleActive)
            {
                Activate(view);
            }
            return RegionManager;
        }

        public void Remove(object view)
        {
            if (!views.Contains(view))
            {
                throw new ArgumentException("The view is not in the region '" + Name + "'.", nameof(view));
            }
            if (ActiveViews.Contains(view))
            {
                Deactivate(view);
            }
            views.Remove(view);
            if (view is DependencyObject element && Regions.RegionManager.GetRegionManager(element) == RegionManager)
            {
                element.ClearValue(Regions.RegionManager.RegionManagerProperty);
            }
        }

        /// <summary>Makes the view active; in a one-view region the other active view is deactivated.</summary>
        public void Activate(object view)
        {
            if (!views.Contains(view))
            {
                throw new ArgumentException("The view is not in the region '" + Name + "'.", nameof(view));
            }
            if (ActiveViews.Contains(view))
            {
                return;
            }
            if (singleActive)
            {
                foreach (object active in ActiveViews.ToList())
                {
                    Deactivate(active);
                }
            }
            ActiveViews.Add(view);
            SetIsActive(view, true);
        }

        internal void Deactivate(object view)
        {
            if (ActiveViews.Remove(view))
            {
                SetIsActive(view, false);
            }
        }

        private static void SetIsActive(object view, bool isActive)
        {
            if (view is IActiveAware activeView)
            {
                activeView.IsActive = isActive;
            }
            if (view is FrameworkElement element && element.DataContext is IActiveAware activeViewModel && !ReferenceEquals(activeViewModel, view))
            {
                activeViewModel.IsActive = isActive;
            }
        }

        /// <summary>
        /// After every view whose hint sorts before or equal to this view's hint (no hint sorts first).
        /// </summary>
        private int SortIndex(object view)
        {
            string hint = SortHint(view);
            int index = 0;
            while (index < views.Count && string.CompareOrdinal(SortHint(views[index]), hint) <= 0)
            {
                index++;
            }
            return index;
        }

        private static string SortHint(object view)
        {
            return view.GetType().GetCustomAttribute<ViewSortHintAttribute>(true)?.Hint;
        }

        private sealed class ViewsCollection : ObservableCollection<object>, IViewsCollection
        {
        }
    }
}
