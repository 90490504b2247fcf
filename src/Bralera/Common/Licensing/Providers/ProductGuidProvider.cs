using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Bralera.Common.Licensing.Providers
{
    /// <summary>
    /// Gives the product id that activation sends: the Guid attribute of the program's own
    /// assembly, or the empty Guid when the program has none.
    /// </summary>
    public class ProductGuidProvider
    {
        public Guid GetProductGuid()
        {
            var guidAttribute = Assembly.GetEntryAssembly()?.GetCustomAttribute<GuidAttribute>();
            return guidAttribute == null ? Guid.Empty : new Guid(guidAttribute.Value);
        }
    }
}
