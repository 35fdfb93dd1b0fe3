/*
 * Exposes the inherited BaseWebServiceInitializerImpl behaviour as an internal
 * IRuntimeWebServiceInitializer, adding no members of its own.
 */
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL;
using Elvizo.ESD.WebServiceProxies.Information;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    internal class RuntimeWebServiceInitializerImpl : BaseWebServiceInitializerImpl, IRuntimeWebServiceInitializer
    {
    }
}
