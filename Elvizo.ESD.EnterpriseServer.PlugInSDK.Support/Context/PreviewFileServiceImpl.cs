/*
 * Serves the plug-in preview-file interface by forwarding each call unchanged to a single preview
 * file manager service, created along with this object. The configuration goes in as given, and
 * the manager's response or exception comes back as is.
 */
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewFile;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="IPreviewFileService"/> interface; the server previews the
    /// file.
    /// </summary>
    internal class PreviewFileServiceImpl : IPreviewFileService
    {
        private PreviewFileManagerService service = new PreviewFileManagerService();

        public PreviewResponse PreviewFile(StreamDataSourceReaderConfiguration config)
        {
            return service.PreviewFile(config);
        }

        public FieldsDataTypeResponse DetectType(StreamDataSourceReaderConfiguration config)
        {
            return service.DetectType(config);
        }
    }
}
