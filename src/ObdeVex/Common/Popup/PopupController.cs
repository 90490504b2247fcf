/*
 * Shows one popup at a time: Register maps a view-model type to a view type, and Pop creates that
 * view, sets the view model as its DataContext and stores it in Presented, which raises
 * PresentedChanged for whatever displays it. Closing runs the other way: the view model raises
 * PopupClosing, and the controller clears Presented and detaches its handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObdeVex.Modules.Common.Popup.Abstract;
using Prism.Ioc;

namespace Obdevex.Common.Popup
{
    /// <summary>
    /// Parameterless creation is not possible because requires injection.
    /// </summary>
    public class PopupController : IPopupController
    {
        IContainerProvider container = null;
        private UserControl presented = null;

        /// <summary>
        /// Maps view-model type to view type; Pop looks up the exact runtime type, so a subclass of
        /// a registered view model is not found.
        /// </summary>
        private Dictionary<Type, Type> popups = new Dictionary<Type, Type>();

        public PopupController(IContainerProvider container)
        {
            this.container = container;
        }

        public event EventHandler PresentedChanged;

        public void Pop(PopupBindableBase popupViewModel)
        {
            UserControl popup;
            if (null != popupViewModel)
            {
                // The old view model is only asked to close here; its view stays shown until
                // Presented is replaced at the end of this method.
                if (null != Presented)
                    (Presented.DataContext as PopupBindableBase)?.PopupCloseRequested();
                // Register with PopupClosing event so that we know to close it.
                popupViewModel.PopupClosing += PopupViewModel_PopupClosing;

                Type popupType;
                if (popups.TryGetValue(popupViewModel.GetType(), out popupType))
                {
                    // The view type needs a public parameterless constructor for Activator to
                    // create it.
                    popup = (UserControl)Activator.CreateInstance(popupType);
                }
                else
                    throw new ArgumentException("ViewModel " + popupViewModel.GetType() +
                        " is not registered with View. Prior to using Pop() Use PopupController.Register()");
            }
            else
                throw new ArgumentNullException(nameof(popupViewModel));

            // check popup is of of UserControl
            if (!(popup is UserControl))
                throw new ArgumentException("parameter popup must derive from UIElement to be able to be displayed");

            popup.DataContext = popupViewModel;
            Presented = popup;
        }

        public void Pop<TPopupViewModel>() where TPopupViewModel : PopupBindableBase
        {
            var popupViewModel = container.Resolve<TPopupViewModel>();
            Pop(popupViewModel);
        }

        public void Register<TViewClass, TViewModelClass>()
            where TViewClass : UserControl
            where TViewModelClass : PopupBindableBase
        {
            popups.Add(typeof(TViewModelClass), typeof(TViewClass));
        }

        public UserControl Presented
        {
            get { return presented; }
            set
            {
                //handle instance in the case a popup gets called again before the close operation completes
                //follow protocol on close (default)
                if (!object.Equals(presented, value))
                {
                    // Clearing the old view's DataContext detaches its bindings from the view
                    // model that is going away.
                    if (presented != null)
                        presented.DataContext = null;
                    presented = value;
                    PresentedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private void PopupViewModel_PopupClosing(object sender, EventArgs e)
        {
            // Going through the setter clears the DataContext and raises PresentedChanged;
            // removing the handler keeps a later Pop of the same instance from subscribing twice.
            Presented = null;
            ((PopupBindableBase)sender).PopupClosing -= PopupViewModel_PopupClosing;
        }
    }
}
