/*
 * Mirrors the popup controller's presented popup: the content is set to Presented, and the whole
 * view collapses while that is null. It follows PresentedChanged and also applies the current
 * state in the constructor, so a popup presented before the view existed still shows.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObdeVex.Modules.Common.Popup.Abstract;

namespace ObdeVex.Modules.Common.Views
{
    /// <summary>
    /// Shows the popup that the popup controller presents, and nothing while none is presented.
    /// </summary>
    public partial class PopupPresenterView : UserControl
    {
        private readonly IPopupController popupController;

        public PopupPresenterView(IPopupController popupController)
        {
            InitializeComponent();
            this.popupController = popupController;
            popupController.PresentedChanged += PopupController_PresentedChanged;
            ShowPresented();
        }

        private void PopupController_PresentedChanged(object sender, EventArgs e)
        {
            ShowPresented();
        }

        private void ShowPresented()
        {
            PresentedPopup.Content = popupController.Presented;
            Visibility = popupController.Presented == null ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
