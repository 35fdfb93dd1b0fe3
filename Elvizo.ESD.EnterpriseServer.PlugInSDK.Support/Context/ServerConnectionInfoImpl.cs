using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL;
using System;
using System.Net;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="IServerConnectionInfo"/> interface.
    /// </summary>
    public class ServerConnectionInfoImpl : IServerConnectionInfo
    {
        // member variables
        private string serverPort = string.Empty;
        private string serverName = string.Empty;
        private string username = string.Empty;

        /// <summary>
        /// Create an instance of the ServerConnection info.
        /// </summary>
        /// <param name="username">username to connect to enterprise server</param>
        /// <param name="serverName">Name of the enterprise server without the protocol information</param>
        /// <param name="serverPort">Server port that is being used to connect to the Enterprise Server</param>
        public ServerConnectionInfoImpl(string username, string serverName, string serverPort)
        {
            // Null arguments are rejected, but empty strings are accepted. Checks run port first,
            // so with several nulls the exception names serverPort.
            if (serverPort == null)
            {
                throw new ArgumentNullException("serverPort");
            }
            if (serverName == null)
            {
                throw new ArgumentNullException("serverName");
            }
            if (username == null)
            {
                throw new ArgumentNullException("username");
            }
            this.serverPort = serverPort;
            this.serverName = serverName;
            this.username = username;
        }

        #region IServerConnectionInfo Members
        /// <summary>
        /// Username used to connect to Enterprise Server
        /// </summary>
        public string Username
        {
            get
            {
                return this.username;
            }
        }

        /// <summary>
        /// Server name
        /// </summary>
        public string ServerName
        {
            get
            {
                return this.serverName;
            }
        }

        /// <summary>
        /// Server port
        /// </summary>
        public string ServerPort
        {
            get
            {
                return this.serverPort;
            }
        }

        /// <summary>
        /// Url with rest path.
        /// </summary>
        /// <param name="path">rest path like 'managers/LocalizationService' etc</param>
        /// <returns>url with target rest path</returns>
        public string GetUrl(string path)
        {
            // Ignores the stored server name and port and builds the url from the shared
            // connection.
            return ServiceFacade.Instance.Connection.GetUrl(path);
        }
        #endregion

        /// <summary>
        /// Does nothing; no credentials are set on the given WebRequest
        /// </summary>
        /// <param name="webServiceRequest">WebRequest object</param>
        public void SetCredential(WebRequest webServiceRequest)
        {
        }
    }
}
