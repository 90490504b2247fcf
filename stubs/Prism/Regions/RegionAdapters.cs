// Part of the Prism stand-in (the Prism library is not served here), written from its callers: joins a
// region to the control that declares it.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Prism.Regions
{
    internal static class RegionAdapters
    {
        /// <summary>
        /// A Selector lists the views and its selection is the active view; another ItemsControl lists
        /// the views, all active; a ContentControl shows the active view, and activates the first view
        /// whenever none is active.
        /// </summary>
        public static Region CreateRegion(DependencyObject host, string regionName, RegionManager regionManager)
        {
            switch (host)
            {
                case Selector selector:
                    return AdaptSelector(selector, new Region(regionName, regionManager, true));
                case ItemsControl itemsControl:
                    var allActive = new Region(regionName, regionManager, false);
                    itemsControl.ItemsSource = allActive.Views;
                    return allActive;
                case ContentControl contentControl:
                    return AdaptContentControl(contentControl, new Region(regionName, regionManager, true));
                default:
                    throw new InvalidOperationException("No region adapter is known for " + host.GetType()
                        + " (region '" + regionName + "'): use a ContentControl, a Selector or an ItemsControl.");
            }
        }

        private static Region AdaptContentControl(ContentControl host, Region region)
        {
            region.ActiveViews.CollectionChanged += (s, e) => host.Content = region.ActiveViews.FirstOrDefault();
            region.Views.CollectionChanged += (s, e) =>
            {
                if (region.ActiveViews.Count == 0 && region.Views.Any())
                {
                    region.Activate(region.Views.First());
                }
            };
            return region;
        }

        private static Region AdaptSelector(Selector host, Region region)
        {
            bool syncing = false;
            host.ItemsSource = region.Views;

            region.ActiveViews.CollectionChanged += (s, e) =>
            {
                if (syncing)
                {
                    return;
                }
                syncing = true;
                try
                {
                    host.SelectedItem = region.ActiveViews.FirstOrDefault();
                }
                finally
                {
                    syncing = false;
                }
            };

            host.SelectionChanged += (s, e) =>
            {
                // SelectionChanged bubbles up from selectors inside the views.
                if (syncing || e.OriginalSource != host)
                {
                    return;
                }
                syncing = true;
                try
                {
                    foreach (object item in e.RemovedItems.Cast<object>().Where(region.Views.Contains))
                    {
                        region.Deactivate(item);
                    }
                    foreach (object item in e.AddedItems.Cast<object>().Where(region.Views.Contains))
                    {
                        region.Activate(item);
                    }
                }
                finally
                {
                    syncing = false;
                }
            };
            return region;
        }
    }
}
