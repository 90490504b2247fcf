using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ObdeVex.Common.Tools.WPF
{
    public static class VisualElementFinder
    {
        /// <summary>
        /// The search starts at the parent, so the child itself is never returned. Null input or
        /// reaching the root returns null.
        /// </summary>
        public static T TryFindAncestor<T>(DependencyObject child)
         where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = GetParentObject(child);

            //we've reached the end of the tree
            if (parentObject == null)
            {
                return null;
            }
            else
            {
                //check if the parent matches the type we're looking for
                if (parentObject is T parent)
                {
                    return parent;
                }
                else
                {
                    // Recursion depth equals the distance to the match or to the root.
                    return TryFindAncestor<T>(parentObject);
                }
            }
        }

        // Get decendant from an object
        public static T TryFindSibilings<T>(DependencyObject child)
         where T : DependencyObject
        {
            DependencyObject parentObject = GetParentObject(child);
            if (parentObject == null)
            {
                return null;
            }

            IEnumerable<T> items = FindVisualChildren<T>(parentObject);
            if (items.Any())
            {
                // FindVisualChildren is lazy, so the first match ends the walk early.
                return items.FirstOrDefault();
            }

            return null;
        }

        // Go iterative recursive and find the first object of the given type
        private static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj)
         where T : DependencyObject
        {
            if (depObj != null)
            {
                // Depth-first, pre-order: a node is yielded before its own descendants.
                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T visualObject)
                    {
                        yield return visualObject;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        // Get the content parent or visual parent of the object
        private static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }

            // Handle content elements separately
            if (child is ContentElement contentElement)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null)
                {
                    return parent;
                }

                return (contentElement as FrameworkContentElement)?.Parent;
            }

            // If it's not a content element, just get the visual tree parent
            return VisualTreeHelper.GetParent(child);
        }
    }
}
