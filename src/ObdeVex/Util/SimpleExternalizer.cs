using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using FluorineFx.AMF3;

namespace ObdeVex.Util
{
    /// <summary>
    /// Helpers for AMF3 externalisation: list read/write, and reflective reading of declared
    /// properties up the type hierarchy.
    /// </summary>
    public class SimpleExternalizer
    {
        /// <summary>
        /// Copies the collection into a List and writes it as an ArrayCollection, so a HashSet or
        /// any other ICollection reaches the client as an array collection.
        /// </summary>
        public static void WriteList<T>(IDataOutput output, ICollection<T> collection)
        {
            IList<T> lc = new List<T>(collection);
            output.WriteObject(new ArrayCollection(lc));
        }

        /// <summary>
        /// Reads one AMF3 object and returns it as a typed collection. A placeholder becomes an
        /// empty UnspecifiedList&lt;T&gt;, an ArrayCollection becomes a List&lt;T&gt;, and anything
        /// else, null included, gives null.
        /// </summary>
        public static ICollection<T> ReadList<T>(IDataInput input)
        {
            object o = input.ReadObject();

            // The client sends an UnspecifiedList for a collection it left out. An empty typed
            // placeholder is returned so the property is set without taking in any items.
            if (o is ObdeVex.Domain.Placeholder.UnspecifiedList) {
				ObdeVex.Domain.Placeholder.UnspecifiedList ul = (o as ObdeVex.Domain.Placeholder.UnspecifiedList);
                //Gah, no generic method to ease the cast....
                ICollection<T> newList = (ICollection<T>)  
					Activator.CreateInstance(typeof(ObdeVex.Domain.Placeholder.UnspecifiedList<T>));

                return newList;
            }
            else if (o is ArrayCollection)
            {
                ArrayCollection ac = (o as ArrayCollection);
                // Enumerable.Cast<T> is invoked through reflection. It throws InvalidCastException
                // if any element is not a T.
                object intermediate = ((MethodInfo)typeof(Enumerable).GetMethod("Cast"))
                    .MakeGenericMethod(new Type[] { typeof(T) }).Invoke(o, new object[] { o });
                // ToList materialises the cast sequence into a List<T>, which satisfies the
                // ICollection<T> return type.
                object final = ((MethodInfo)typeof(Enumerable).GetMethod("ToList"))
                    .MakeGenericMethod(typeof(T)).Invoke(intermediate, new object[] { intermediate });
                return (ICollection<T>)(final);
            }
            return null;
        }

        /// <summary>
        /// Deserialise all the properties in an ActionScript object into the given object.
        /// </summary>
        /// <param name="input">The AMF3 input to read from.</param>
        /// <param name="o">The object whose properties are set.</param>
        public static void ReadExternal(IDataInput input, object o) {
            // Reads the properties of the object's runtime type, base types first.
            ReadExternal(input, o, o.GetType());
        }

        /// <summary>
        /// Deserialise all the properties in an ActionScript object into the given object.
        /// </summary>
        /// <param name="input">The AMF3 input to read from.</param>
        /// <param name="o">The object whose properties are set.</param>
        /// <param name="t">The type whose declared properties are read, after those of its base types.</param>
        public static void ReadExternal(IDataInput input, object o, Type t) {
            // Recursion stops at Item. Item's own fields and everything above it are not read
            // here.
            if (t == typeof(ObdeVex.Domain.Item)) {
                return;
            }

            // Base types are read before derived ones, so the wire order must match, most-base
            // declared properties first.
            ReadExternal(input, o, t.BaseType);

            PropertyInfo[] pr = t.GetProperties();
            foreach (PropertyInfo pi in pr) {
                // Only properties declared on this exact type are read here. Inherited ones were
                // read by the recursive call, so nothing is read twice.
                if (pi.DeclaringType != t) {
                    continue;
                }
                // XmlIgnore properties, such as Patient's Tag1 to Tag3, take no slot in the
                // stream.
                if (pi.GetCustomAttribute(typeof(XmlIgnoreAttribute)) != null) {
                    continue;
                }
                if (pi.PropertyType.IsEnum) {
                    // Enums come as their name string. Null or "" leaves the property as it is.
                    string s = (string)input.ReadObject();
                    if (!string.IsNullOrEmpty(s)) {
                        pi.SetMethod.Invoke(o, new object[] { Enum.Parse(pi.PropertyType, s) });
                    }
                } else {
                    object propertyValue = input.ReadObject();
                    if (propertyValue is Domain.Placeholder.UnspecifiedList) {
                        Domain.Placeholder.UnspecifiedList ul = (propertyValue as Domain.Placeholder.UnspecifiedList);
                        //Gah, no generic method to ease the cast....
                        Type itemType = pi.PropertyType.GenericTypeArguments[0];
                        propertyValue = Activator.CreateInstance(typeof(ObdeVex.Domain.Placeholder.UnspecifiedList<>).MakeGenericType(itemType));
                    } else if (propertyValue is ArrayCollection) {
                        ArrayCollection ac = (propertyValue as ArrayCollection);

                        //Ugh
                        Type itemType = pi.PropertyType.GenericTypeArguments[0];
                        Type targetType = typeof(List<>).MakeGenericType(itemType); //(Just here so I remember what happens).
                        object intermediate = ((MethodInfo)typeof(Enumerable).GetMethod("Cast"))
                            .MakeGenericMethod(new Type[] { itemType }).Invoke(propertyValue, new object[] { propertyValue });
                        propertyValue = ((MethodInfo)typeof(Enumerable).GetMethod("ToList"))
                            .MakeGenericMethod(itemType).Invoke(intermediate, new object[] { intermediate });
                    }
					
                    // SetMethod is null for a get-only property, so every property read here needs
                    // a setter.
                    pi.SetMethod.Invoke(o, new object[] { propertyValue });
                }
            }
        }
    }
}
