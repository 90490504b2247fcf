// Stand-in for Prism's CompositeCommand (the Prism library is not served here), written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// A command that runs the commands registered with it. When it monitors command activity,
    /// only the registered commands that are active (<see cref="IActiveAware.IsActive"/>) count:
    /// it can execute when every active one can, and executing runs the active ones.
    /// </summary>
    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> registeredCommands = new List<ICommand>();
        private readonly bool monitorCommandActivity;

        public CompositeCommand(bool monitorCommandActivity)
        {
            this.monitorCommandActivity = monitorCommandActivity;
        }

        public event EventHandler CanExecuteChanged;

        public void RegisterCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            if (command == this)
            {
                throw new ArgumentException("A composite command cannot be registered with itself.", nameof(command));
            }
            if (registeredCommands.Contains(command))
            {
                throw new InvalidOperationException("The command is already registered.");
            }

            registeredCommands.Add(command);
            command.CanExecuteChanged += OnRegisteredCommandCanExecuteChanged;
            if (monitorCommandActivity && command is IActiveAware activeAware)
            {
                activeAware.IsActiveChanged += OnRegisteredCommandIsActiveChanged;
            }
            RaiseCanExecuteChanged();
        }

        public void UnregisterCommand(ICommand command)
        {
            if (!registeredCommands.Remove(command))
            {
                return;
            }

            command.CanExecuteChanged -= OnRegisteredCommandCanExecuteChanged;
            if (monitorCommandActivity && command is IActiveAware activeAware)
            {
                activeAware.IsActiveChanged -= OnRegisteredCommandIsActiveChanged;
            }
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// False when no command counts.
        /// </summary>
        public virtual bool CanExecute(object parameter)
        {
            List<ICommand> commands = CommandsThatCount();
            return commands.Count > 0 && commands.All(c => c.CanExecute(parameter));
        }

        public virtual void Execute(object parameter)
        {
            foreach (ICommand command in CommandsThatCount())
            {
                command.Execute(parameter);
            }
        }

        private List<ICommand> CommandsThatCount()
        {
            return registeredCommands
                .Where(c => !monitorCommandActivity || !(c is IActiveAware activeAware) || activeAware.IsActive)
                .ToList();
        }

        private void RaiseCanExecuteChanged()
        {
            // Raises the event at once on the calling thread, unlike Prism's CompositeCommand,
            // which posts it to the SynchronizationContext that was current when the command was
            // made.
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnRegisteredCommandCanExecuteChanged(object sender, EventArgs e)
        {
            RaiseCanExecuteChanged();
        }

        private void OnRegisteredCommandIsActiveChanged(object sender, EventArgs e)
        {
            RaiseCanExecuteChanged();
        }
    }
}
