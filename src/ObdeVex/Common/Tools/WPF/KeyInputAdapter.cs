/*
 * Simulates key input by raising keyboard routed events directly on the focused element: a press
 * raises PreviewKeyDown then KeyDown, and a release raises PreviewKeyUp then KeyUp, matching WPF's
 * tunnel-then-bubble order. Only WPF handlers see these events, and no operating-system input is
 * generated.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ObdeVex.Common.Tools.WPF
{
    public static class KeyInputAdapter
    {
        public static void PressAndRelaseKey(Key key)
        {
            PressKey(key);
            ReleaseKey(key);
        }

        public static void PressKey(Key key)
        {
            RoutedEvent e = Keyboard.PreviewKeyDownEvent;
            RiseEventOnFocused(key, e);

            e = Keyboard.KeyDownEvent;
            RiseEventOnFocused(key, e);
        }

        public static void ReleaseKey(Key key)
        {
            RoutedEvent e = Keyboard.PreviewKeyUpEvent;
            RiseEventOnFocused(key, e);

            e = Keyboard.KeyUpEvent;
            RiseEventOnFocused(key, e);
        }

        private static void RiseEventOnFocused(Key key, RoutedEvent routedEvent)
        {
            IInputElement target = Keyboard.FocusedElement;
            // Requires keyboard focus on a Visual: with nothing focused, or with a ContentElement
            // focused, the cast or the RaiseEvent call fails. The timestamp is 0.
            var args = new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.FromVisual((Visual)target), 0, key)
            {
                RoutedEvent = routedEvent
            };

            target.RaiseEvent(args);
        }
    }
}
