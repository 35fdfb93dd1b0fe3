using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Port information of a context that has no stage.
    /// </summary>
    public class NullPortInfoImpl : IPortInfo, IStageDataflowOptions
    {
    }
}
