/*
 * Exposes the inherited BaseWebServiceInitializerImpl behaviour publicly as an
 * IWebServiceInitializer, adding no members of its own.
 */
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL;
using Elvizo.ESD.WebServiceProxies.Information;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    public class WebServiceInitializerImpl : BaseWebServiceInitializerImpl, IWebServiceInitializer
    {
    }
}
