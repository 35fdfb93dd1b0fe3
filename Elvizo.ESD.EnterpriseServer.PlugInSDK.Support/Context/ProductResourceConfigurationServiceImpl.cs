using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.ProductResourceConfiguration;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="IProductResourceConfigurationService"/> interface.
    /// </summary>
    public class ProductResourceConfigurationServiceImpl : IProductResourceConfigurationService
    {
    }
}
