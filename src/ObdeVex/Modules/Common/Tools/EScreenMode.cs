/*
 * Window display modes: windowed, full screen, or a window without a top bar.
 */
namespace ObdeVex.Modules.Common.Tools
{
    public enum EScreenMode
    {
        Window,
        FullScreen,
        NoTopBarWindow
    }
}
