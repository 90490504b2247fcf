/*
 * Base class for XAML behaviors that ties a subclass's OnSet and OnUnset to both attachment and
 * the element's Loaded and Unloaded events. OnChanged attaches when an associated object is
 * present, subscribing to those events and setting the behavior at once, and detaches when it is
 * gone, unsubscribing and unsetting. Two flags make each step idempotent, so OnSet and OnUnset
 * strictly alternate: an element unloaded and loaded again gets OnUnset then OnSet, and a Loaded
 * event after attachment does nothing. OnAttached and OnDetaching are sealed and empty, so
 * subclasses work only through OnSet and OnUnset.
 */
using System;
using System.Windows;

using Microsoft.Xaml.Behaviors;

namespace ObdeVex.Common.Tools.WPF
{
    public abstract class BehaviorBase<T> : Behavior<T>
     where T : FrameworkElement
    {
        /// <summary>
        /// True between a call to OnSet and the matching OnUnset.
        /// </summary>
        private bool isBehaviorSet;
        private bool isBehaviorAttached;
        /// <summary>
        /// Held weakly so this behavior does not keep the element alive, yet still lets
        /// DetachBehavior remove the event handlers when AssociatedObject is already null.
        /// </summary>
        private WeakReference weakTarget;

        protected abstract void OnSet();
        protected abstract void OnUnset();

        protected sealed override void OnChanged()
        {
            if (AssociatedObject != null)
            {
                AttachBehavior();
            }
            else
            {
                DetachBehavior();
            }
        }

        protected sealed override void OnAttached()
        {
        }

        protected sealed override void OnDetaching()
        {
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            SetBehavior();
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            UnsetBehavior();
        }

        private void AttachBehavior()
        {
            if (isBehaviorAttached)
            {
                return;
            }

            isBehaviorAttached = true;

            weakTarget = new WeakReference(AssociatedObject);

            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.Unloaded += AssociatedObject_Unloaded;

            // Sets the behavior right away, even before the element has loaded; the later Loaded
            // event then finds the flag set and does nothing.
            SetBehavior();
        }

        private void DetachBehavior()
        {
            if (!isBehaviorAttached)
            {
                return;
            }

            isBehaviorAttached = false;

            // Falls back to the weakly held element because AssociatedObject may already be
            // cleared when detaching; if that element was collected, there are no handlers left to
            // remove.
            var associatedObject = AssociatedObject ?? (T)weakTarget.Target;

            if (associatedObject != null)
            {
                associatedObject.Loaded -= AssociatedObject_Loaded;
                associatedObject.Unloaded -= AssociatedObject_Unloaded;
            }

            UnsetBehavior();
        }

        private void SetBehavior()
        {
            if (isBehaviorSet)
            {
                return;
            }

            isBehaviorSet = true;

            OnSet();
        }

        private void UnsetBehavior()
        {
            if (!isBehaviorSet)
            {
                return;
            }

            isBehaviorSet = false;

            OnUnset();
        }
    }
}
