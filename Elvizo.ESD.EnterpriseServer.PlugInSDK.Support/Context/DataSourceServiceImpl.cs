using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.DataSource;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="IDataSourceService"/> interface.
    /// </summary>
    public class DataSourceServiceImpl : IDataSourceService
    {
    }
}
