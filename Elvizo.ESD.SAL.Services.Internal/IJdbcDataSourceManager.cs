using System;
using Elvizo.ESD.WebServiceProxies.JdbcDataSource;

namespace Elvizo.ESD.SAL.Services.Internal
{
    /// <summary>
    /// Manager interface to abstract away web service information from the JDBC data source.
    /// </summary>
    public interface IJdbcDataSourceManager
    {
        /// <summary>
        /// Gets the JDBC records.
        /// </summary>
        /// <param name="config">The configuration.</param>
        /// <returns>the resulting data</returns>
        DataRow[] ReadJdbcRecords(JdbcDataSourceReaderConfiguration config);

        /// <summary>
        /// Builds the full assembly name.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="name">The name.</param>
        /// <returns>the full assemble name</returns>
        String BuildFullAssemblyName(String path, String name);

        /// <summary>
        /// Gets the SQL statement.
        /// </summary>
        /// <param name="config">The configuration.</param>
        /// <returns>the sql statement</returns>
        String getSqlStatement(JdbcDataSourceReaderConfiguration config);
        /// <summary>
        /// Creates the data source entity.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <returns> the result of the sql query.  0 if nothing is reachable.</returns>
        int createDataSourceEntity(JdbcDataSourceWriterConfiguration config);

    }
}
