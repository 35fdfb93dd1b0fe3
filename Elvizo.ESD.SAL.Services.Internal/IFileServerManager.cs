using System;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.SAL.Services.Internal
{
    /// <summary>
    /// Manager interface to abstract away web service information from the file server.
    /// </summary>
    public interface IFileServerManager
    {
        /// <summary>
        /// Gets the available file server connections.
        /// </summary>
        FileServerConnection[] GetFileServerConnections();

        /// <summary>
        /// Finds the directory items in a directory.
        /// </summary>
        /// <param name="connectionName">Name of the connection.  'null' for the default.</param>
        /// <param name="dirName">Name of the dir.</param>
        /// <param name="fileNamePattern">The file name pattern. (i.e. "*.csv")</param>
        DirectoryItem[] FindDirectoryItems(String connectionName, String dirName, String fileNamePattern);

        /// <summary>
        /// Administratives the find directory items.  Give the given user access to the given folder and below.
        /// </summary>
        /// <param name="connectionName">Name of the connection.  'null' for the default.</param>
        /// <param name="dirName">Name of the directory.</param>
        /// <exception cref="Elvizo.ESD.WebServiceProxies.FileServer.StorageException"> if the file/folder can't be found</exception>
        /// <exception cref="Elvizo.ESD.WebServiceProxies.FileServer.AccessControlException"> if the user doesn't have access to the given folder or file</exception>
        DirectoryItem[] AdministrativeFindDirectoryItems(String connectionName, String dirName);

        /// <summary>
        /// Gets the default file server connection.
        /// </summary>
        FileServerConnection GetDefaultFileServerConnection();
    }
}
