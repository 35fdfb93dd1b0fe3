using Elvizo.ESD.Common.Applications.FileProcessor;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewFile;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Services;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.Services;
using Elvizo.ESD.WebServiceProxies.VariableFormatFileRuntimeManagerService;
using System;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="IVariableFormatFileRuntimeService"/> interface.
    /// </summary>
    internal class VariableFormatFileRuntimeServiceImpl : IVariableFormatFileRuntimeService
    {
        #region Members
        /// <summary>
        /// Used both as the ACL entity type and as the prefix of the access-denied message.
        /// </summary>
        private const string EntityType = "Resource Connection.File Server Connection";
        private const string AccessIsDeniedMsg = "Access is denied";
        private const string ErrorDisplayFormat = "{0}: {1}";
        private AclService SecurityService;
        private VariableFormatRuntimeManagerService service = new VariableFormatRuntimeManagerService();
        private const string ES_CLIENT = "esclient";
        #endregion

        #region IVariableFormatFileRuntimeService members
        public string GetSchema(StreamDataSourceReaderConfiguration inputConfig)
        {
            variableFormatConfigurationMetadata webSvcConfig = ConvertStageConfigToWebSvcConfig(inputConfig);
            return service.GetSchema(webSvcConfig);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Converts the stageConfiguration into it's associated web service configuration.
        /// </summary>
        /// <param name="stageConfig">The stage configuration as represented in Enterprise</param>
        /// <returns></returns>
        private variableFormatConfigurationMetadata ConvertStageConfigToWebSvcConfig(StreamDataSourceReaderConfiguration stageConfig)
        {
            variableFormatConfigurationMetadata webSvcConfig = null;

            // CSV maps to CSV metadata, while FW and LS both map to FW metadata. Any other
            // configuration type leaves webSvcConfig null, so the encoding assignment below throws
            // NullReferenceException.
            if (stageConfig is VariableFormatCSVDataSourceReaderConfiguration)
            {
                webSvcConfig = new variableFormatCSVConfigurationMetadata();
                PopulateWebSvcConfigWithStageConfig(webSvcConfig as variableFormatCSVConfigurationMetadata, stageConfig as VariableFormatCSVDataSourceReaderConfiguration);
            }
            else if (stageConfig is VariableFormatFWDataSourceReaderConfiguration)
            {
                webSvcConfig = new variableFormatFWConfigurationMetadata();

                PopulateWebSvcConfigWithStageConfig(webSvcConfig as variableFormatFWConfigurationMetadata, stageConfig as VariableFormatFWDataSourceReaderConfiguration);
            }
            else if (stageConfig is VariableFormatLSDataSourceReaderConfiguration)
            {
                webSvcConfig = new variableFormatFWConfigurationMetadata();
                PopulateWebSvcConfigWithStageConfig(webSvcConfig as variableFormatFWConfigurationMetadata, stageConfig as VariableFormatLSDataSourceReaderConfiguration);
            }

            // Encoding and strictlyEnforceColumnCount are set for every supported type.
            webSvcConfig.encoding = stageConfig.Encoding;

            // If the protocol is es:client
            if (stageConfig.Protocol == ES_CLIENT)
            {
                // Obtain the es:client url and pass it down to the rest service
                string guid = Guid.NewGuid().ToString();
                // The url sent is "esclient:<guid>". The same guid goes into the endpoint path
                // given to PreviewLocalFileProcessor, so the two must stay in step.
                string ESClientWithGuid = ES_CLIENT + ":" + guid;
                webSvcConfig.url = ESClientWithGuid;
                PreviewLocalFileProcessor localFileProcessor = new PreviewLocalFileProcessor(new Uri(ServiceFacade.Instance.Connection.GetUrl("/managers/PlatformConfiguration/esclient/v1.0/" + guid)), stageConfig.Path);
                // The local file is processed before GetSchema sends the request that references
                // the guid url.
                localFileProcessor.Process();
            }
            // Else if read permission is available on the default file server (esfile), assign esfile: to url
            else if (HasBrowseReadPermission()) 
            {
                // Reached only when a default file server exists and the read check passes. The
                // url is built without a port.
                string fileServerURL = ServiceFacade.Instance.Connection.GetUrlWithoutPort("esfile", stageConfig.Host, stageConfig.Path);
                webSvcConfig.url = fileServerURL;
            }
            else
            {
                // The message reads "Resource Connection.File Server Connection: Access is
                // denied".
                throw new Exception(String.Format(ErrorDisplayFormat, EntityType, AccessIsDeniedMsg) );
            }
            
            webSvcConfig.strictlyEnforceColumnCount = stageConfig.StrictlyEnforceColumnCount;
            return webSvcConfig;
        }
        /// <summary>
        /// Populates a web service config based upon a stage configuration
        /// </summary>
        /// <param name="webSvcConfig">The web service config object to populate</param>
        /// <param name="stageConfig">The stage config object to help populate the web config</param>
        private void PopulateWebSvcConfigWithStageConfig(variableFormatCSVConfigurationMetadata webSvcConfig, VariableFormatCSVDataSourceReaderConfiguration stageConfig)
        {
            // Hex strings are parsed base 16 into Int16 and cast to ushort, so "2C" gives 44 and
            // "FFFF" gives -1 then 65535. Null parses to 0, and more than four hex digits throws
            // OverflowException.
            webSvcConfig.delimiter = (ushort)Convert.ToInt16(stageConfig.DelimiterAsHex, 16);
            webSvcConfig.tagDelimiter = (ushort)Convert.ToInt16(stageConfig.TagDelimiterAsHex, 16);
            // A null or empty text qualifier is sent as 0.
            if (String.IsNullOrEmpty(stageConfig.TextQualifierAsHex))
            {
                webSvcConfig.textQualifier = 0;
            }
            else
            {
                webSvcConfig.textQualifier = (ushort)Convert.ToInt16(stageConfig.TextQualifierAsHex, 16);
            }
            // The line separator is passed on still as a hex string.
            webSvcConfig.lineSeparator = stageConfig.LineSeparatorAsHex;
            webSvcConfig.rootTag = stageConfig.RootTag;
            webSvcConfig.tagWidth = stageConfig.TagWidth;
        }

        /// <summary>
        /// Populates a web service config based upon a stage configuration
        /// </summary>
        /// <param name="webSvcConfig">The web service config object to populate</param>
        /// <param name="stageConfig">The stage config object to help populate the web config</param>
        private void PopulateWebSvcConfigWithStageConfig(variableFormatFWConfigurationMetadata webSvcConfig, VariableFormatFWDataSourceReaderConfiguration stageConfig)
        {
            webSvcConfig.recordLength = stageConfig.RecordLength;
            webSvcConfig.startPosition = stageConfig.TagStartPosition;
            webSvcConfig.rootTag = stageConfig.RootTag;
            webSvcConfig.tagWidth = stageConfig.TagWidth;
        }

        /// <summary>
        /// Populates a web service config based upon a stage configuration
        /// </summary>
        /// <param name="webSvcConfig">The web service config object to populate</param>
        /// <param name="stageConfig">The stage config object to help populate the web config</param>
        private void PopulateWebSvcConfigWithStageConfig(variableFormatFWConfigurationMetadata webSvcConfig, VariableFormatLSDataSourceReaderConfiguration stageConfig)
        {
            webSvcConfig.lineSeparator = stageConfig.LineSeparatorAsHex;
            // LS records have no fixed length, so record length is sent as 0.
            webSvcConfig.recordLength = 0;
            webSvcConfig.startPosition = stageConfig.TagStartPosition;
            webSvcConfig.rootTag = stageConfig.RootTag;
            webSvcConfig.tagWidth = stageConfig.TagWidth;
        }

        /// <summary>
        /// The ACL service is fetched on first use and cached.
        /// </summary>
        private bool HasPermission(string id, string type, int permission)
        {
            if (SecurityService == null)
            {
                SecurityService = ServiceFacade.Instance.AclService;
            }
            return SecurityService.HasPermission(id, type, permission);
        }

        /// <summary>
        /// Get default file server name
        /// </summary>
        /// <returns>Default file server name</returns>
        private string GetDefaultFileServerName()
        {
            string fileServerName = null;
            // Returns null when no default file server connection exists.
            FileServerConnection fileServer = FileServerServiceFactory.Instance.FileServerService.GetDefaultFileServerConnection();
            if (fileServer != null)
            {
                fileServerName = fileServer.Name;
            }
            return fileServerName;
        }
        #endregion
        #region implementation of SecurityProvider
        /// <summary>
        /// Checks to ensure that file browser permissions are available
        /// </summary>
        /// <returns>True/False</returns>
        public bool HasBrowseReadPermission()
        {
            string resourceID = GetDefaultFileServerName();
            // Returns false without asking the ACL service when there is no default file server.
            // The server's name serves as the resource id.
            return resourceID != null && HasPermission(resourceID, EntityType, 1);
        }
        #endregion
    }
}
