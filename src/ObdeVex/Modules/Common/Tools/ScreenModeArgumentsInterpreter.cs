using System;
using System.Linq;

namespace ObdeVex.Modules.Common.Tools
{
    /// <summary>
    /// Reads the window mode from the program arguments: <c>-fullscreen</c>, <c>-window</c> or
    /// <c>-notopbarwindow</c> (any case). The last of them wins; with none the mode is
    /// <see cref="EScreenMode.Window"/>.
    /// </summary>
    public static class ScreenModeArgumentsInterpreter
    {
        public const string FullScreenArgument = "-fullscreen";
        public const string WindowArgument = "-window";
        public const string NoTopBarWindowArgument = "-notopbarwindow";

        public static EScreenMode GetScreenMode(string[] args)
        {
            EScreenMode screenMode = EScreenMode.Window;
            foreach (string argument in args ?? Enumerable.Empty<string>())
            {
                if (string.Equals(argument, FullScreenArgument, StringComparison.OrdinalIgnoreCase))
                {
                    screenMode = EScreenMode.FullScreen;
                }
                else if (string.Equals(argument, WindowArgument, StringComparison.OrdinalIgnoreCase))
                {
                    screenMode = EScreenMode.Window;
                }
                else if (string.Equals(argument, NoTopBarWindowArgument, StringComparison.OrdinalIgnoreCase))
                {
                    screenMode = EScreenMode.NoTopBarWindow;
                }
            }
            return screenMode;
        }
    }
}
