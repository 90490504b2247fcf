namespace ObdeVex.Modules.Common.Printing
{
    /// <summary>
    /// Any views that want to refresh themselves when changes are made to the settings should implement this interface
    /// </summary>
    public interface IRefreshableView
    {
        /// <summary>
        /// Called when settings change so the view can redraw.
        /// </summary>
        void Refresh();
    }
}
