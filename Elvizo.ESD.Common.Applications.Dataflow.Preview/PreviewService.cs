/*
 * Base for the delimited, fixed-width and XML preview services. Both calls look up
 * IPreviewFileService from the plug-in context on each use and forward the reader configuration.
 * They return null when no service is found, which the derived services treat as nothing to show.
 * Server failures become a PreviewException with a shortened message. PluginContext must be set
 * first; otherwise the null dereference inside the try is caught and also surfaces as a
 * PreviewException.
 */
using System;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewFile;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflow.Preview
{
    public abstract class PreviewService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(PreviewService));
        private const string SERVER_EXCEPTION_MARKER = "threw exception:";
        private const string AccessIsDeniedMsg = "Access is denied";
        private const string EntityType = "Resource Connection.File Server Connection";

        private string ErrorDisplayFormat = "{0}: {1}";

        private IPlugInContext pluginContext;

        IPreviewFileService PreviewFileService;

        public IPlugInContext PluginContext
        {
            set { pluginContext = value; }
        }

        protected PreviewResponse PreviewFile(StreamDataSourceReaderConfiguration config)
        {
            PreviewResponse previewResponse = null;

            try
            {
                PreviewFileService = pluginContext.GetInterface<IPreviewFileService>();

                if (PreviewFileService != null)
                {
                    previewResponse = PreviewFileService.PreviewFile(config);
                }
            }
            catch (Exception ex)
            {
                string errMsg;
                string strMsg = ex.Message;
                // An access-denied error is reported as "Resource Connection.File Server
                // Connection: Access is denied", whatever the rest of the message says.
                if (strMsg.Contains(AccessIsDeniedMsg))
                {
                    errMsg = string.Format(ErrorDisplayFormat, EntityType, AccessIsDeniedMsg);
                }
                else
                {
                    // Text up to and including the marker is dropped, so "X threw exception: file
                    // not found" keeps " file not found" with its leading space. Without the
                    // marker the whole message is kept.
                    int startPos = 0;
                    if (strMsg.Contains(SERVER_EXCEPTION_MARKER))
                    {
                        startPos = ex.Message.IndexOf(SERVER_EXCEPTION_MARKER) + SERVER_EXCEPTION_MARKER.Length;
                    }
                    errMsg = string.Format(Properties.Resources.ServerErrorFormatMsg, ex.Message.Substring(startPos));
                }
                throw new PreviewException(errMsg);
            }
            return previewResponse;
        }

        protected FieldsDataTypeResponse GetDataTypes(StreamDataSourceReaderConfiguration config)
        {
            FieldsDataTypeResponse fieldsDataType = null;
            try
            {
                PreviewFileService = pluginContext.GetInterface<IPreviewFileService>();

                if (PreviewFileService != null)
                {
                    fieldsDataType = PreviewFileService.DetectType(config);
                }
            }

            catch (Exception ex)
            {
                // Same marker stripping as PreviewFile, but with no access-denied case.
                int startPos = 0;
                if (ex.Message.Contains(SERVER_EXCEPTION_MARKER))
                {
                    startPos = ex.Message.IndexOf(SERVER_EXCEPTION_MARKER) + SERVER_EXCEPTION_MARKER.Length;
                }
                throw new PreviewException(string.Format(Properties.Resources.ServerErrorFormatMsg, ex.Message.Substring(startPos)));
            }
            return fieldsDataType;
        }
    }
}
