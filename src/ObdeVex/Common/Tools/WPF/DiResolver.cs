/*
 * Markup extension that supplies a value chosen only by the type of the property it is set on,
 * through the static Resolve delegate, which must be assigned before any XAML using it is loaded.
 */
using System;
using System.Reflection;
using System.Windows.Markup;

namespace ObdeVex.Common.Tools.WPF
{
    public class DiResolver : MarkupExtension
    {
        public static Func<Type, object> Resolve
        {
            get; set;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var valueTarget = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
            // Only CLR properties are accepted; any other target, such as a dependency property
            // object, throws.
            if (!(valueTarget.TargetProperty is PropertyInfo propertyInfo))
            {
                throw new InvalidProgramException();
            }

            return Resolve(propertyInfo.PropertyType);
        }
    }
}
