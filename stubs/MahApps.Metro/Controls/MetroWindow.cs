// Stand-in for MahApps.Metro's MetroWindow (the MahApps.Metro library is not served here), written from its callers.
// It is a plain WPF window whose chrome follows the properties its callers set.
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A window with switchable chrome: <see cref="UseNoneWindowStyle"/> or a hidden title bar leave the
    /// window without a caption; the Show...Button properties take the minimize and maximize boxes away
    /// and grey out the close box; a maximized window without a caption covers the whole monitor, over
    /// the taskbar, only with <see cref="IgnoreTaskbarOnMaximize"/>, and else its work area. The stand-in
    /// plays no window transitions, so <see cref="WindowTransitionsEnabled"/> has nothing to switch.
    /// </summary>
    public class MetroWindow : Window
    {
        public static readonly DependencyProperty UseNoneWindowStyleProperty = ChromeProperty(nameof(UseNoneWindowStyle), false, w => w.ApplyCaption());
        public static readonly DependencyProperty ShowTitleBarProperty = ChromeProperty(nameof(ShowTitleBar), true, w => w.ApplyCaption());
        public static readonly DependencyProperty ShowMinButtonProperty = ChromeProperty(nameof(ShowMinButton), true, w => w.ApplyButtons());
        public static readonly DependencyProperty ShowMaxRestoreButtonProperty = ChromeProperty(nameof(ShowMaxRestoreButton), true, w => w.ApplyButtons());
        public static readonly DependencyProperty ShowCloseButtonProperty = ChromeProperty(nameof(ShowCloseButton), true, w => w.ApplyButtons());
        public static readonly DependencyProperty IgnoreTaskbarOnMaximizeProperty =
            DependencyProperty.Register(nameof(IgnoreTaskbarOnMaximize), typeof(bool), typeof(MetroWindow), new PropertyMetadata(false));
        public static readonly DependencyProperty WindowTransitionsEnabledProperty =
            DependencyProperty.Register(nameof(WindowTransitionsEnabled), typeof(bool), typeof(MetroWindow), new PropertyMetadata(true));

        private const int GWL_STYLE = -16;
        private const int WS_MAXIMIZEBOX = 0x10000;
        private const int WS_MINIMIZEBOX = 0x20000;
        private const int WM_GETMINMAXINFO = 0x0024;
        private const uint SC_CLOSE = 0xF060;
        private const uint MF_BYCOMMAND = 0x0;
        private const uint MF_GRAYED = 0x1;
        private const uint MONITOR_DEFAULTTONEAREST = 0x2;

        public MetroWindow()
        {
            SourceInitialized += (s, e) =>
            {
                HwndSource.FromHwnd(new WindowInteropHelper(this).Handle)?.AddHook(WindowProc);
                ApplyButtons();
            };
        }

        public bool UseNoneWindowStyle
        {
            get => (bool)GetValue(UseNoneWindowStyleProperty);
            set => SetValue(UseNoneWindowStyleProperty, value);
        }

        public bool ShowTitleBar
        {
            get => (bool)GetValue(ShowTitleBarProperty);
            set => SetValue(ShowTitleBarProperty, value);
        }

        public bool ShowMinButton
        {
            get => (bool)GetValue(ShowMinButtonProperty);
            set => SetValue(ShowMinButtonProperty, value);
        }

        public bool ShowMaxRestoreButton
        {
            get => (bool)GetValue(ShowMaxRestoreButtonProperty);
            set => SetValue(ShowMaxRestoreButtonProperty, value);
        }

        public bool ShowCloseButton
        {
            get => (bool)GetValue(ShowCloseButtonProperty);
            set => SetValue(ShowCloseButtonProperty, value);
        }

        public bool IgnoreTaskbarOnMaximize
        {
            get => (bool)GetValue(IgnoreTaskbarOnMaximizeProperty);
            set => SetValue(IgnoreTaskbarOnMaximizeProperty, value);
        }

        public bool WindowTransitionsEnabled
        {
            get => (bool)GetValue(WindowTransitionsEnabledProperty);
            set => SetValue(WindowTransitionsEnabledProperty, value);
        }

        private static DependencyProperty ChromeProperty(string name, bool defaultValue, Action<MetroWindow> apply)
        {
            return DependencyProperty.Register(name, typeof(bool), typeof(MetroWindow),
                new PropertyMetadata(defaultValue, (d, e) => apply((MetroWindow)d)));
        }

        private void ApplyCaption()
        {
            WindowStyle = UseNoneWindowStyle || !ShowTitleBar ? WindowStyle.None : WindowStyle.SingleBorderWindow;
        }

        /// <summary>
        /// The caption buttons are set on the native window once it exists; a button the ResizeMode
        /// does not allow stays away.
        /// </summary>
        private void ApplyButtons()
        {
            IntPtr handle = new WindowInteropHelper(this).Handle;
            if (handle == IntPtr.Zero)
            {
                return;
            }
            bool minimize = ShowMinButton && ResizeMode != ResizeMode.NoResize;
            bool maximize = ShowMaxRestoreButton && (ResizeMode == ResizeMode.CanResize || ResizeMode == ResizeMode.CanResizeWithGrip);
            int style = GetWindowLong(handle, GWL_STYLE);
            style = minimize ? style | WS_MINIMIZEBOX : style & ~WS_MINIMIZEBOX;
            style = maximize ? style | WS_MAXIMIZEBOX : style & ~WS_MAXIMIZEBOX;
            SetWindowLong(handle, GWL_STYLE, style);
            EnableMenuItem(GetSystemMenu(handle, false), SC_CLOSE, MF_BYCOMMAND | (ShowCloseButton ? 0 : MF_GRAYED));
        }

        /// <summary>
        /// Keeps a maximized window without a caption to its monitor's work area unless it is to cover
        /// the taskbar (WPF would cover the whole monitor).
        /// </summary>
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg != WM_GETMINMAXINFO || WindowStyle != WindowStyle.None || IgnoreTaskbarOnMaximize)
            {
                return IntPtr.Zero;
            }
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
            var monitorInfo = new MONITORINFO { cbSize = Marshal.SizeOf(typeof(MONITORINFO)) };
            if (monitor == IntPtr.Zero || !GetMonitorInfo(monitor, ref monitorInfo))
            {
                return IntPtr.Zero;
            }
            RECT area = monitorInfo.rcWork;
            var minMaxInfo = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
            minMaxInfo.ptMaxPosition.X = area.Left - monitorInfo.rcMonitor.Left;
            minMaxInfo.ptMaxPosition.Y = area.Top - monitorInfo.rcMonitor.Top;
            minMaxInfo.ptMaxSize.X = area.Right - area.Left;
            minMaxInfo.ptMaxSize.Y = area.Bottom - area.Top;
            Marshal.StructureToPtr(minMaxInfo, lParam, true);
            handled = true;
            return IntPtr.Zero;
        }

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        private static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MONITORINFO
        {
            public int cbSize;
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
        }
    }
}
