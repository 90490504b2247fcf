/*
 * Enables the top bar only while the popup controller presents nothing. It re-checks on every
 * presented-change event and notifies one replaceable callback only when the state flips.
 */
using System;
using ObdeVex.Modules.Common.Popup.Abstract;

namespace ObdeVex.Modules.Common.Services
{
  public class TopBarEnabler
  {
    private readonly IPopupController popupController;

    private bool topBarEnabled = true;

    public TopBarEnabler(IPopupController popupController)
    {
      popupController.PresentedChanged += PopupController_PresentedChanged;
      this.popupController = popupController;
      // Runs before any callback can be assigned, so a popup already presented sets the state to
      // false silently.
      CheckShouldEnableTopBar();
    }

    public delegate void TopBarEnebledChangedDelegate(bool topBarEnabled);

    public bool TopBarEnabled
    {
      get => topBarEnabled;

      set
      {
        if (topBarEnabled != value)
        {
          topBarEnabled = value;
          TopBarEnebledChanged?.Invoke(value);
        }
      }
    }

    /// <summary>
    /// Assigning this delegate property replaces any earlier handler, while += combines them.
    /// </summary>
    public TopBarEnebledChangedDelegate TopBarEnebledChanged { get; set; }

    private void CheckShouldEnableTopBar() => TopBarEnabled = popupController.Presented == null;

    private void PopupController_PresentedChanged(object sender, EventArgs e)
    {
      CheckShouldEnableTopBar();
    }
  }
}
