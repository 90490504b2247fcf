// Part of the Xceed.Wpf.Toolkit stand-in (the Extended WPF Toolkit is not served here), written from its callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// An editor given in XAML: properties of one of the <see cref="TargetProperties"/> types, or with one
    /// of its names, are edited with <see cref="EditingTemplate"/>, whose data context is the
    /// <see cref="PropertyItem"/>.
    /// </summary>
    public class EditorTemplateDefinition
    {
        public DataTemplate EditingTemplate { get; set; }

        public List<object> TargetProperties { get; } = new List<object>();

        internal bool Matches(PropertyItem item)
        {
            foreach (object target in TargetProperties)
            {
                if (target is Type type && type.IsAssignableFrom(item.PropertyType))
                {
                    return true;
                }

                if (target is string name && name == item.PropertyDescriptor.Name)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public class EditorDefinitionCollection : Collection<EditorTemplateDefinition>
    {
    }
}
