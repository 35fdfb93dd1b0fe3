using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="IStage"/> interface.
    /// </summary>
    public class StageImpl : IStage
    {
        #region IStage Members

        /// <summary>
        /// Gets the name of the stage.
        /// </summary>
        /// <value>The name of the stage.</value>
        public string StageName { get; set; }

        #endregion
    }
}
