using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="IFieldFactory"/> interface.
    /// </summary>
    public class FieldFactoryImpl : IFieldFactory
    {
    }
}
