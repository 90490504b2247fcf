/*
 * On construction, resolves every defined service type from the container and keeps the resulting
 * instances in a list.
 */
using System.Collections.Generic;
using Prism.Ioc;

namespace Bralera.Common.Tools.Prism.PermanentService
{
    public class PermanentServicesResolver
    {
        List<object> permanentServices = new List<object>();

        public PermanentServicesResolver(IContainerProvider containerProvider,
            PermanentServiceDefinition[] permanentServiceDefinitions)
        {
            foreach (var serviceDefinition in permanentServiceDefinitions)
            {
                // Types registered through RegisterPermanent are singletons, so this creates each
                // one now instead of on first use.
                permanentServices.Add(containerProvider.Resolve(serviceDefinition.ServiceType));
            }
        }
    }
}
