// Stand-in for Prism's ModuleCatalog (the Prism library is not served here), written from its callers.
using System;
using System.Collections.Generic;

namespace Prism.Modularity
{
    /// <summary>
    /// The module types in the order they were added; modules are loaded in this order.
    /// </summary>
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<Type> moduleTypes = new List<Type>();

        internal IReadOnlyList<Type> ModuleTypes => moduleTypes;

        /// <summary>
        /// Adds a module type. It must implement <see cref="IModule"/>; adding the same type twice
        /// is refused.
        /// </summary>
        public ModuleCatalog AddModule(Type moduleType)
        {
            if (moduleType == null)
            {
                throw new ArgumentNullException(nameof(moduleType));
            }
            if (!typeof(IModule).IsAssignableFrom(moduleType))
            {
                throw new ArgumentException(moduleType + " does not implement IModule.", nameof(moduleType));
            }
            if (moduleTypes.Contains(moduleType))
            {
                throw new InvalidOperationException("The module " + moduleType + " is already in the catalog.");
            }
            moduleTypes.Add(moduleType);
            return this;
        }
    }
}
