using Elvizo.ESD.Dataflows;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Port information and dataflow options of a stage.
    /// </summary>
    public class PortInfoImpl : IPortInfo, IStageDataflowOptions
    {
        // member variables
        private IDataflowStage dataflowStage;

        public PortInfoImpl(IDataflowStage dataflowStage)
        {
            this.dataflowStage = dataflowStage;
        }
    }
}
