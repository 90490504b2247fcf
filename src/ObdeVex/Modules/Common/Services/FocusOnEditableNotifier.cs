using System;

namespace ObdeVex.Modules.Common.Services
{
    /// <summary>
    /// Tells its listeners when a text field that the on-screen keyboard covers gets or loses the
    /// keyboard focus.
    /// </summary>
    public class FocusOnEditableNotifier
    {
        /// <summary>
        /// Raised with <see cref="FocusNotifierEventArgs"/> on each notification.
        /// </summary>
        public event EventHandler FocusChanged;

        public void NotifyFocusOnEditableChanged(bool getFocus)
        {
            FocusChanged?.Invoke(this, new FocusNotifierEventArgs(getFocus));
        }
    }

    public class FocusNotifierEventArgs : EventArgs
    {
        public FocusNotifierEventArgs(bool getFocus)
        {
            GetFocus = getFocus;
        }

        /// <summary>
        /// True when the field got the focus, false when it lost it.
        /// </summary>
        public bool GetFocus { get; }
    }
}
