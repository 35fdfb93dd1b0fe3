/*
 * Lists the services known to the runtime service product service and copies each descriptor's
 * name into the plug-in SDK's ServiceDescriptor type.
 */
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.ServiceProductService;
using Elvizo.ESD.SAL.AuthorizedServices;
using Elvizo.ESD.SAL.Services;
using ProxyServiceDescriptor = Elvizo.ESD.WebServiceProxies.ServiceProductService.ServiceDescriptor;
using System.Collections.Generic;
using System.Linq;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    public class ServiceProductServiceImpl : IServiceProductService
    {
        #region Members

        private RuntimeServiceProductService serviceProductService;

        #endregion

        #region IServiceProductService Members

        public ServiceDescriptor[] GetServices()
        {
            // The runtime service client is created on the first call and reused by later calls on
            // this instance.
            if (serviceProductService == null)
            {
                serviceProductService = new RuntimeServiceProductService();
            }
            ProxyServiceDescriptor[] services = serviceProductService.getServices();
            List<ServiceDescriptor> serviceList = new List<ServiceDescriptor>();
            // A null result from the service yields an empty array rather than null, and only the
            // name of each proxy descriptor is carried over.
            if (services != null)
            {
                serviceList.AddRange(services.Select(serviceDescriptor => new ServiceDescriptor
                {
                    Name = serviceDescriptor.name,
                }));
            }
            return serviceList.ToArray();
        }

        #endregion
    }
}
