using System;
using System.Windows.Input;

namespace ObdeVex.Modules.Common
{
    // This class can be used with using(new WaitCursor() { ... }) // do something that takes 3.5 seconds.
    // The using block will dispose.
    public class WaitCursor : IDisposable
    {
        private readonly Cursor _previousCursor;

        public WaitCursor()
        {
            // Saves the previous override so nested WaitCursor blocks restore their cursors in
            // order.
            _previousCursor = Mouse.OverrideCursor;

            Mouse.OverrideCursor = Cursors.Wait;
        }

        #region IDisposable Members

        /// <summary>
        /// Restores the saved cursor even when it is null, which returns to the normal cursor.
        /// </summary>
        public void Dispose()
        {
            Mouse.OverrideCursor = _previousCursor;
        }
        #endregion
    }
}
