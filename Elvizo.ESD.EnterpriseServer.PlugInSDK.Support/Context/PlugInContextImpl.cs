using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Factory;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="IPlugInContext"/> interface; hands out the interfaces of
    /// its factory.
    /// </summary>
    public class PlugInContextImpl : IPlugInContext
    {
        // member variables
        private IEventMediator eventMediator;
        private PlugInInterfaceFactory plugInInterfaceFactory;
        private string serverId;

        public PlugInContextImpl(IEventMediator eventMediator, PlugInInterfaceFactory plugInInterfaceFactory, string serverId)
        {
            this.eventMediator = eventMediator;
            this.plugInInterfaceFactory = plugInInterfaceFactory;
            this.serverId = serverId;
        }

        /// <summary>
        /// Id of the server the context works with; null when none was given.
        /// </summary>
        public string ServerId
        {
            get { return this.serverId; }
        }

        public T GetInterface<T>() where T : class
        {
            return this.plugInInterfaceFactory.GetInterface<T>();
        }
    }
}
