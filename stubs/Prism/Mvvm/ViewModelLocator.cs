// Stand-in for Prism's ViewModelLocator (the Prism library is not served here), written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Prism.Mvvm
{
    /// <summary>
    /// Gives a view its view model by naming convention: the view <c>X.Views.FooView</c> gets
    /// <c>X.ViewModels.FooViewModel</c>, a view whose name does not end in "View" (<c>X.MainWindow</c>)
    /// gets <c>...MainWindowViewModel</c>; when the ".ViewModels." namespace holds no such class, the
    /// view's own namespace is tried. A view registered with a view model (RegisterForNavigation) gets
    /// that one. The view model is resolved from the application's container.
    /// The shell, region views and dialog views are wired this way when their XAML leaves
    /// AutoWireViewModel unset and they have no DataContext of their own.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty =
            DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool?), typeof(ViewModelLocator),
                new PropertyMetadata(null, AutoWireViewModelChanged));

        /// <summary>Builds view models; <see cref="Unity.PrismApplication"/> points it at its container.</summary>
        internal static Func<Type, object> ViewModelFactory = Activator.CreateInstance;

        public static bool? GetAutoWireViewModel(DependencyObject obj)
        {
            return (bool?)obj.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(DependencyObject obj, bool? value)
        {
            obj.SetValue(AutoWireViewModelProperty, value);
        }

        /// <summary>
        /// Wires a view whose AutoWireViewModel is unset and whose DataContext is empty.
        /// </summary>
        internal static void AutowireIfUnset(object view)
        {
            if (view is FrameworkElement element
                && GetAutoWireViewModel(element) == null
                && element.DataContext == null)
            {
                SetAutoWireViewModel(element, true);
            }
        }

        private static readonly Dictionary<Type, Type> registered = new Dictionary<Type, Type>();

        /// <summary>Gives the view class that view model class instead of the convention's.</summary>
        internal static void Register(Type viewType, Type viewModelType)
        {
            lock (registered)
            {
                registered[viewType] = viewModelType;
            }
        }

        /// <summary>The view model class for a view class; null when the convention finds none.</summary>
        internal static Type GetViewModelType(Type viewType)
        {
            lock (registered)
            {
                if (registered.TryGetValue(viewType, out Type viewModelType))
                {
                    return viewModelType;
                }
            }

            string viewName = viewType.FullName;
            string viewModelName = viewName.EndsWith("View", StringComparison.Ordinal)
                ? viewName + "Model"
                : viewName + "ViewModel";

            if (viewModelName.Contains(".Views."))
            {
                Type inViewModels = ViewTypeLookup.FindByFullName(viewModelName.Replace(".Views.", ".ViewModels."), viewType.Assembly);
                if (inViewModels != null)
                {
                    return inViewModels;
                }
            }
            return ViewTypeLookup.FindByFullName(viewModelName, viewType.Assembly);
        }

        private static void AutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d) || !(e.NewValue is bool wire) || !wire)
            {
                return;
            }
            if (d is FrameworkElement element)
            {
                Type viewModelType = GetViewModelType(element.GetType());
                if (viewModelType != null)
                {
                    element.DataContext = ViewModelFactory(viewModelType);
                }
            }
        }
    }
}
