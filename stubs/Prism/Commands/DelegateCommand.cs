// Stand-in for Prism's DelegateCommand (the Prism library is not served here), written from its callers.
using System;
using System.Linq.Expressions;

namespace Prism.Commands
{
    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action executeMethod;
        private Func<bool> canExecuteMethod;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            this.canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute()
        {
            executeMethod();
        }

        public bool CanExecute()
        {
            return canExecuteMethod();
        }

        /// <summary>
        /// The observed boolean property becomes the command's CanExecute.
        /// </summary>
        public DelegateCommand ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            canExecuteMethod = canExecuteExpression.Compile();
            ObservesPropertyInternal(canExecuteExpression);
            return this;
        }

        protected override bool CanExecute(object parameter)
        {
            return CanExecute();
        }

        protected override void Execute(object parameter)
        {
            Execute();
        }
    }
}
