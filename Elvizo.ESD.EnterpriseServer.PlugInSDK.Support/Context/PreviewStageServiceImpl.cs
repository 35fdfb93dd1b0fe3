using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewStage;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="IPreviewStageService"/> interface.
    /// </summary>
    public class PreviewStageServiceImpl : IPreviewStageService
    {
    }
}
