/*
 * Defines an attached Command property. When it is set on an AutoCompleteBox, the box's
 * SelectionChanged event is hooked, so each selection change executes the bound ICommand with the
 * box's SelectedItem.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObdeVex.Modules.Audiometer.Services
{
    public class SelectionChangedBehaviour
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command",
            typeof(ICommand), typeof(SelectionChangedBehaviour),
            new PropertyMetadata(PropertyChangedCallback));

        public static void PropertyChangedCallback(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            // Other elements accept the value but get no handler, so the command never runs for
            // them.
            if (depObj is AutoCompleteBox acb)
            {
                acb.SelectionChanged += SelectionChanged;
            }
        }

        public static ICommand GetCommand(UIElement element)
        {
            return (ICommand) element.GetValue(CommandProperty);
        }

        public static void SetCommand(UIElement element, ICommand command)
        {
            element.SetValue(CommandProperty, command);
        }

        private static void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is AutoCompleteBox acb)
            {
                // The command is read when the event fires, so a later SetCommand takes effect
                // without hooking the event again.
                if (acb.GetValue(CommandProperty) is ICommand command)
                {
                    command.Execute(acb.SelectedItem);
                }
            }
        }
    }
}
