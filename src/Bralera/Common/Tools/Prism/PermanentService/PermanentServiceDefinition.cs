/*
 * Carries the type registered through RegisterPermanent so the resolver can resolve it later.
 */
using System;

namespace Bralera.Common.Tools.Prism.PermanentService
{
    public class PermanentServiceDefinition
    {
        public PermanentServiceDefinition(Type serviceType)
        {
            this.ServiceType = serviceType;
        }

        public Type ServiceType { get; }
    }
}
