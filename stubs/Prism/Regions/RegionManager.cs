// Stand-in for Prism's RegionManager (the Prism library is not served here), written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Regions
{
    /// <summary>
    /// Keeps the regions, the views registered for region names, and navigation.
    /// A region is declared in XAML with the attached property <c>prism:RegionManager.RegionName</c> on a
    /// ContentControl, a Selector or another ItemsControl. It is created as soon as a region manager is
    /// found on the host or one of its parents (the shell gets the application's manager, and every view
    /// added to a region gets its region's manager), at the latest when the host is loaded; then the views
    /// registered for its name are resolved from the container and added, and the region joins
    /// <see cref="Regions"/>. A region stays until it is removed from <see cref="Regions"/>.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager),
                new PropertyMetadata(null, OnRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.RegisterAttached("RegionManager", typeof(IRegionManager), typeof(RegionManager),
                new PropertyMetadata(null, OnRegionManagerChanged));

        /// <summary>The region made for a host, so a host makes its region only once.</summary>
        private static readonly DependencyProperty HostedRegionProperty =
            DependencyProperty.RegisterAttached("HostedRegion", typeof(IRegion), typeof(RegionManager),
                new PropertyMetadata(null));

        /// <summary>Hosts whose region is not made yet, because no region manager was found for them.</summary>
        private static readonly List<WeakReference<DependencyObject>> pendingHosts = new List<WeakReference<DependencyObject>>();

        private readonly IContainerProvider container;
        private readonly RegionCollection regions = new RegionCollection();
        private readonly Dictionary<string, List<Type>> registeredViews = new Dictionary<string, List<Type>>(StringComparer.Ordinal);

        internal RegionManager(IContainerProvider container)
        {
            this.container = container;
        }

        public IRegionCollection Regions => regions;

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            return (IRegionManager)target.GetValue(RegionManagerProperty);
        }

        public static void SetRegionManager(DependencyObject target, IRegionManager value)
        {
            target.SetValue(RegionManagerProperty, value);
        }

        /// <summary>Makes the regions of every waiting host that now finds a region manager.</summary>
        public static void UpdateRegions()
        {
            foreach (WeakReference<DependencyObject> reference in pendingHosts.ToList())
            {
                if (reference.TryGetTarget(out DependencyObject host))
                {
                    TryCreateRegion(host);
                }
                else
                {
                    pendingHosts.Remove(reference);
                }
            }
        }

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            if (!registeredViews.TryGetValue(regionName, out List<Type> viewTypes))
            {
                viewTypes = new List<Type>();
                registeredViews[regionName] = viewTypes;
            }
            viewTypes.Add(viewType);

            if (regions.ContainsRegionWithName(regionName))
            {
                regions[regionName].Add(CreateView(viewType));
            }
            return this;
        }

        public void RequestNavigate(string regionName, string source)
        {
            RequestNavigate(regionName, new Uri(source, UriKind.RelativeOrAbsolute));
        }

        public void RequestNavigate(string regionName, Uri source)
        {
            try
            {
                Navigate(regionName, source);
            }
            catch (Exception e)
            {
                Trace.TraceError("Navigation of region '{0}' to '{1}' failed: {2}", regionName, source, e);
            }
        }

        /// <summary>
        /// A view already in the region whose class has the target's name is reused unless it (or its
        /// DataContext) answers false to IsNavigationTarget; otherwise the class of that name is found in
        /// the loaded assemblies and resolved from the container. The region's active views are told
        /// OnNavigatedFrom, the target is added and activated, then told OnNavigatedTo.
        /// </summary>
        private void Navigate(string regionName, Uri source)
        {
            var region = (Region)regions[regionName];

            string viewName;
            string query;
            if (source.IsAbsoluteUri)
            {
                viewName = source.AbsolutePath;
                query = source.Query;
            }
            else
            {
                string target = source.OriginalString;
                int queryStart = target.IndexOf('?');
                viewName = queryStart < 0 ? target : target.Substring(0, queryStart);
                query = queryStart < 0 ? null : target.Substring(queryStart);
            }
            viewName = viewName.Trim('/');

            var context = new NavigationContext(new NavigationParameters(query));

            object view = region.Views.FirstOrDefault(v =>
                (v.GetType().Name == viewName || v.GetType().FullName == viewName)
                && NavigationAwareParts(v).All(part => part.IsNavigationTarget(context)));
            if (view == null)
            {
                view = CreateView(ViewTypeLookup.Find(viewName));
            }

            foreach (object activeView in region.ActiveViews.ToList())
            {
                foreach (INavigationAware part in NavigationAwareParts(activeView))
                {
                    part.OnNavigatedFrom(context);
                }
            }

            if (!region.Views.Contains(view))
            {
                region.Add(view);
            }
            region.Activate(view);

            foreach (INavigationAware part in NavigationAwareParts(view))
            {
                part.OnNavigatedTo(context);
            }
        }

        private static IEnumerable<INavigationAware> NavigationAwareParts(object view)
        {
            if (view is INavigationAware navigationAwareView)
            {
                yield return navigationAwareView;
            }
            if (view is FrameworkElement element && element.DataContext is INavigationAware navigationAwareViewModel
                && !ReferenceEquals(navigationAwareViewModel, view))
            {
                yield return navigationAwareViewModel;
            }
        }

        /// <summary>Resolves a view from the container and gives it its view model by convention.</summary>
        private object CreateView(Type viewType)
        {
            object view = container.Resolve(viewType);
            ViewModelLocator.AutowireIfUnset(view);
            return view;
        }

        private void CreateRegion(DependencyObject host, string regionName)
        {
            if (regions.ContainsRegionWithName(regionName))
            {
                throw new InvalidOperationException("A region named '" + regionName + "' is already registered with the region manager.");
            }

            Region region = RegionAdapters.CreateRegion(host, regionName, this);
            host.SetValue(HostedRegionProperty, region);

            if (registeredViews.TryGetValue(regionName, out List<Type> viewTypes))
            {
                foreach (Type viewType in viewTypes.ToList())
                {
                    region.Add(CreateView(viewType));
                }
            }
            regions.Add(region);
        }

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d) || e.NewValue == null)
            {
                return;
            }
            pendingHosts.Add(new WeakReference<DependencyObject>(d));
            if (d is FrameworkElement element)
            {
                element.Loaded += HostLoaded;
            }
            TryCreateRegion(d);
        }

        private static void OnRegionManagerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                UpdateRegions();
            }
        }

        private static void HostLoaded(object sender, RoutedEventArgs e)
        {
            TryCreateRegion((DependencyObject)sender);
        }

        private static void TryCreateRegion(DependencyObject host)
        {
            if (host.GetValue(HostedRegionProperty) == null)
            {
                if (!(FindRegionManager(host) is RegionManager manager))
                {
                    return;
                }
                StopWaiting(host);
                manager.CreateRegion(host, GetRegionName(host));
            }
            else
            {
                StopWaiting(host);
            }
        }

        private static void StopWaiting(DependencyObject host)
        {
            pendingHosts.RemoveAll(r => !r.TryGetTarget(out DependencyObject waiting) || ReferenceEquals(waiting, host));
            if (host is FrameworkElement element)
            {
                element.Loaded -= HostLoaded;
            }
        }

        /// <summary>The region manager set on the element or the nearest parent (logical, else visual).</summary>
        private static IRegionManager FindRegionManager(DependencyObject element)
        {
            while (element != null)
            {
                IRegionManager manager = GetRegionManager(element);
                if (manager != null)
                {
                    return manager;
                }
                element = LogicalTreeHelper.GetParent(element)
                    ?? (element is Visual || element is Visual3D ? VisualTreeHelper.GetParent(element) : null);
            }
            return null;
        }
    }
}
