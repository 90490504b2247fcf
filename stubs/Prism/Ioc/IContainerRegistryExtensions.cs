// Stand-in for Prism's navigation and dialog registration forms (the Prism library is not served here), written from their callers.
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace Prism.Ioc
{
    public static class IContainerRegistryExtensions
    {
        /// <summary>
        /// Makes the view the navigation target of that name (its class name when none is given), so
        /// the name finds it even where another class has the same simple name.
        /// </summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null)
        {
            ViewTypeLookup.Add(name ?? typeof(TView).Name, typeof(TView));
            return containerRegistry;
        }

        /// <summary>
        /// As <see cref="RegisterForNavigation{TView}"/>, and the view gets that view model.
        /// </summary>
        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null)
        {
            ViewModelLocator.Register(typeof(TView), typeof(TViewModel));
            return containerRegistry.RegisterForNavigation<TView>(name);
        }

        /// <summary>
        /// Makes the view, with that view model, the dialog that <see cref="IDialogService.ShowDialog"/>
        /// shows under that name (its class name when none is given).
        /// </summary>
        public static IContainerRegistry RegisterDialog<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null)
        {
            ViewModelLocator.Register(typeof(TView), typeof(TViewModel));
            DialogService.Register(name ?? typeof(TView).Name, typeof(TView));
            return containerRegistry;
        }
    }
}
