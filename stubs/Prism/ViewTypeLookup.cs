// Part of the Prism stand-in (the Prism library is not served here), written from its callers: finds the
// class that a navigation target stands for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Prism
{
    /// <summary>
    /// A navigation target that is not registered under its name is taken as the name of a class in
    /// the loaded assemblies (its simple name, or its full name).
    /// </summary>
    internal static class ViewTypeLookup
    {
        private static readonly Dictionary<string, Type> found = new Dictionary<string, Type>(StringComparer.Ordinal);

        /// <summary>
        /// The one concrete class of that name; throws when there is none or more than one.
        /// </summary>
        public static Type Find(string name)
        {
            lock (found)
            {
                if (found.TryGetValue(name, out Type cached))
                {
                    return cached;
                }
            }

            var matches = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                matches.AddRange(LoadableTypes(assembly).Where(t =>
                    t.IsClass && !t.IsAbstract && (t.Name == name || t.FullName == name)));
            }

            if (matches.Count == 0)
            {
                throw new InvalidOperationException("No class named '" + name + "' is in the loaded assemblies.");
            }
            if (matches.Count > 1)
            {
                throw new InvalidOperationException("The name '" + name + "' stands for several classes: "
                    + string.Join(", ", matches.Select(t => t.AssemblyQualifiedName)) + ". Use the full name.");
            }

            lock (found)
            {
                found[name] = matches[0];
            }
            return matches[0];
        }

        /// <summary>Makes the name stand for that class (a navigation registration).</summary>
        public static void Add(string name, Type type)
        {
            lock (found)
            {
                found[name] = type;
            }
        }

        /// <summary>The type of that full name in the given assembly, else in any loaded assembly.</summary>
        public static Type FindByFullName(string fullName, Assembly preferred)
        {
            Type type = preferred.GetType(fullName, false);
            if (type != null)
            {
                return type;
            }
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a != preferred)
                .Select(a => a.GetType(fullName, false))
                .FirstOrDefault(t => t != null);
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
