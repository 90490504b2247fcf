/*
 * Shows popups and tracks the presented control. Views are registered against their popup view
 * models. A popup is shown from an existing view model or by view model type, and PresentedChanged
 * signals changes to Presented.
 */
using Obdevex.Common.Popup;
using System;
using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Popup.Abstract
{
    public interface IPopupController
    {
        void Pop(PopupBindableBase popupViewModel);

        event EventHandler PresentedChanged;

        void Pop<TPopupViewModel>() where TPopupViewModel : PopupBindableBase;

        void Register<TViewClass, TViewModelClass>()
            where TViewClass : UserControl
            where TViewModelClass : PopupBindableBase;

        UserControl Presented { get; set; }
    }
}
