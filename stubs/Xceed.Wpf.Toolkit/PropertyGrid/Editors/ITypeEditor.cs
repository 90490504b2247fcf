// Part of the Xceed.Wpf.Toolkit stand-in (the Extended WPF Toolkit is not served here), written from its callers.
using System.Windows;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    /// <summary>
    /// An editor named by a property's <c>[Editor(typeof(X), typeof(X))]</c>: the grid makes one and asks
    /// it for the control that edits the property's <see cref="PropertyItem"/>.
    /// </summary>
    public interface ITypeEditor
    {
        FrameworkElement ResolveEditor(PropertyItem propertyItem);
    }
}
