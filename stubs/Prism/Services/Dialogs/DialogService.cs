// Part of the Prism stand-in (the Prism library is not served here), written from its callers: shows dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Shows the view registered under the name (RegisterDialog); other names are refused. The view is
    /// resolved from the container and shown in a modal window whose title is bound to the view
    /// model's Title. The view model's RequestClose closes the window,
    /// CanCloseDialog can keep it open, and OnDialogClosed follows the close.
    /// </summary>
    internal sealed class DialogService : IDialogService
    {
        private static readonly Dictionary<string, Type> registered = new Dictionary<string, Type>(StringComparer.Ordinal);

        private readonly IContainerProvider container;

        public DialogService(IContainerProvider container)
        {
            this.container = container;
        }

        /// <summary>Makes the name stand for that view class.</summary>
        internal static void Register(string name, Type viewType)
        {
            lock (registered)
            {
                registered[name] = viewType;
            }
        }

        public void ShowDialog(string name)
        {
            Type viewType;
            lock (registered)
            {
                if (!registered.TryGetValue(name, out viewType))
                {
                    throw new InvalidOperationException("No dialog is registered under the name '" + name + "'.");
                }
            }
            object view = container.Resolve(viewType);
            ViewModelLocator.AutowireIfUnset(view);
            if (!(view is FrameworkElement content))
            {
                throw new InvalidOperationException("The dialog view '" + name + "' is not a FrameworkElement.");
            }
            if (!(content.DataContext is IDialogAware dialogAware))
            {
                throw new InvalidOperationException("The DataContext of the dialog view '" + name + "' does not implement IDialogAware.");
            }

            var window = new Window
            {
                Content = content,
                DataContext = dialogAware,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
            window.SetBinding(Window.TitleProperty, new Binding(nameof(IDialogAware.Title)));
            Window owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive)
                ?? Application.Current?.MainWindow;
            if (owner != null && owner != window && owner.IsLoaded)
            {
                window.Owner = owner;
            }

            Action<IDialogResult> requestClose = result => window.Close();
            dialogAware.RequestClose += requestClose;
            window.Loaded += (s, e) => dialogAware.OnDialogOpened(new DialogParameters());
            window.Closing += (s, e) => e.Cancel = !dialogAware.CanCloseDialog();
            window.Closed += (s, e) =>
            {
                dialogAware.RequestClose -= requestClose;
                dialogAware.OnDialogClosed();
                window.Content = null;
            };

            window.ShowDialog();
        }

        private sealed class DialogParameters : IDialogParameters
        {
        }
    }
}
