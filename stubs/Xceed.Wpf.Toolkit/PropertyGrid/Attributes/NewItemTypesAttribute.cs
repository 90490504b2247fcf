// Part of the Xceed.Wpf.Toolkit stand-in (the Extended WPF Toolkit is not served here), written from its callers.
using System;
using System.Collections.Generic;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    /// <summary>
    /// The item types a <see cref="Editors.CollectionEditor"/> offers to add to the list property it edits.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NewItemTypesAttribute : Attribute
    {
        public NewItemTypesAttribute(params Type[] types)
        {
            Types = new List<Type>(types);
        }

        public IList<Type> Types { get; set; }
    }
}
