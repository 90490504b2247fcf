// Stand-in for Microsoft.Xaml.Behaviors' Behavior<T> (the library is not served here), written from its callers.
// Like the library's, it is a Freezable: a change of the attached object is reported through OnChanged.
using System;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Behaviour attached to one object of type <typeparamref name="T"/>.
    /// </summary>
    public abstract class Behavior<T> : Freezable where T : DependencyObject
    {
        private T associatedObject;

        /// <summary>
        /// The object this behaviour is attached to; null while detached.
        /// </summary>
        protected T AssociatedObject
        {
            get
            {
                ReadPreamble();
                return associatedObject;
            }
        }

        /// <summary>
        /// Attaches the behaviour to <paramref name="dependencyObject"/>, which must be a <typeparamref name="T"/>.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            WritePreamble();
            associatedObject = (T)dependencyObject;
            WritePostscript();
            OnAttached();
        }

        /// <summary>
        /// Detaches the behaviour from its object.
        /// </summary>
        public void Detach()
        {
            OnDetaching();
            WritePreamble();
            associatedObject = null;
            WritePostscript();
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
