// Stand-in for Prism's delegate commands (the Prism library is not served here), written from their callers.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand, IActiveAware
    {
        private bool isActive;

        public event EventHandler CanExecuteChanged;

        public event EventHandler IsActiveChanged;

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                if (isActive == value) return;
                isActive = value;
                IsActiveChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(parameter);
        }

        void ICommand.Execute(object parameter)
        {
            Execute(parameter);
        }

        protected abstract bool CanExecute(object parameter);

        protected abstract void Execute(object parameter);

        /// <summary>
        /// Raises CanExecuteChanged whenever the property named by the expression changes on the object
        /// that owns it.
        /// </summary>
        protected void ObservesPropertyInternal<T>(Expression<Func<T>> propertyExpression)
        {
            var member = (MemberExpression)propertyExpression.Body;
            var owner = Expression.Lambda<Func<object>>(Expression.Convert(member.Expression, typeof(object))).Compile()();
            if (owner is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged += (sender, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == member.Member.Name)
                    {
                        RaiseCanExecuteChanged();
                    }
                };
            }
        }
    }
}
