// Stand-in for the plug-in SDK's interface assembly (the SDK itself can't be had): the interfaces
// and data holders that the support layer implements and fills, with the members its code calls.
using System;
using System.Collections.Generic;
using System.Net;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces
{
    public interface IPlugInInterfaceFactory
    {
        T GetInterface<T>() where T : class;
    }

    public interface IPlugInContext : IPlugInInterfaceFactory
    {
    }

    public interface IServerConnectionInfo
    {
        string Username { get; }
        string ServerName { get; }
        string ServerPort { get; }
        string GetUrl(string path);
    }

    public interface IViewState
    {
        bool IsActive { get; set; }
        bool IsReadOnly { get; set; }
        event EventHandler ActiveChanged;
        event EventHandler ReadOnlyChanged;
    }

    public interface IStage
    {
        string StageName { get; set; }
    }

    public interface IScriptOperators
    {
        Dictionary<string, IExpressionOperator> GroovyScriptOperators { get; }
        IExpressionControl CreateExpressionControl();
    }

    public interface IExpressionOperator
    {
        string Key { get; }
    }

    public interface IExpressionControl { }

    public interface IWebClientInitializer
    {
        [Obsolete]
        void Initialize(WebClient webClient, string path);
        [Obsolete]
        void Initialize(WebClient webClient);
        WebClient CreateWebClient();
        WebClient CreateWebClient(string path);
    }

    public interface IWebServiceInitializer { }
    public interface IRuntimeWebServiceInitializer { }

    public interface IXmlTextReaderInitializer
    {
        void Initialize(System.Xml.XmlTextReader reader);
    }

    public interface IPortInfo { }
    public interface IStageDataflowOptions { }
    public interface IDialog { }
    public interface IPlugInLog { }
    public interface IResource { }
    public interface IFieldFactory { }
    public interface IFileServerService { }
    public interface IHorizontalAlignAdjustment { }
    public interface ILocaleService { }
    public interface ISystemTypeConversionOptions { }
    public interface IDataflowTypeConversionOptions { }
    public interface IPlugInView { }
}

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewFile
{
    public interface IPreviewFileService
    {
        PreviewResponse PreviewFile(StreamDataSourceReaderConfiguration config);
        FieldsDataTypeResponse DetectType(StreamDataSourceReaderConfiguration config);
    }

    public class StreamDataSourceReaderConfiguration
    {
        public string Url { get; set; }
        public string Encoding { get; set; }
        public string Protocol { get; set; }
        public string Host { get; set; }
        public string Path { get; set; }
        public bool StrictlyEnforceColumnCount { get; set; }
    }

    public class CSVStreamDataSourceReaderConfiguration : StreamDataSourceReaderConfiguration
    {
        public string DelimiterAsHex { get; set; }
        public string TextQualifierAsHex { get; set; }
        public string LineSeparatorAsHex { get; set; }
        public bool SkipFirstRow { get; set; }
    }

    public class FWStreamDataSourceReaderConfiguration : StreamDataSourceReaderConfiguration
    {
        public int RecordLength { get; set; }
        public FWField[] Fields { get; set; }
    }

    public class LSStreamDataSourceReaderConfiguration : FWStreamDataSourceReaderConfiguration
    {
        public string LineSeparatorAsHex { get; set; }
    }

    public class XMLStreamDataSourceReaderConfiguration : StreamDataSourceReaderConfiguration
    {
        public string XSDUrl { get; set; }
        public string XSDEncoding { get; set; }
        public string XSDProtocol { get; set; }
        public string[] Fields { get; set; }
        public string[] XMLFields { get; set; }
        public string[] XmlFields { get; set; }
        public string[] XPaths { get; set; }
    }

    public class VariableFormatCSVDataSourceReaderConfiguration : CSVStreamDataSourceReaderConfiguration
    {
        public string TagDelimiterAsHex { get; set; }
        public string RootTag { get; set; }
        public int TagWidth { get; set; }
    }

    public class VariableFormatFWDataSourceReaderConfiguration : FWStreamDataSourceReaderConfiguration
    {
        public int TagStartPosition { get; set; }
        public string RootTag { get; set; }
        public int TagWidth { get; set; }
    }

    public class VariableFormatLSDataSourceReaderConfiguration : LSStreamDataSourceReaderConfiguration
    {
        public int TagStartPosition { get; set; }
        public string RootTag { get; set; }
        public int TagWidth { get; set; }
    }

    /// <summary>A field of a fixed-width or line-separated record; StartPosition is 1-based.</summary>
    public class FWField
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public int StartPosition { get; set; }
        public int Length { get; set; }
    }

    public class PreviewResponse
    {
        public PreviewRecord[] Records { get; set; }
    }

    public class PreviewRecord
    {
        public PreviewRecord(string[] record)
        {
            Record = record;
        }

        public string[] Record { get; }
    }

    public class FieldsDataTypeResponse
    {
        public string[] fieldDataType;
    }
}

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewStage
{
    public interface IPreviewStageService { }
}

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.DataSource
{
    public interface IDataSourceService { }
}

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.ProductResourceConfiguration
{
    public interface IProductResourceConfigurationService { }
}

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Sort
{
    public interface ISortConfigurationService
    {
        SortOptionsDescriptor GetSortConfiguration();
        SortConfigurationBounds GetSortConfigurationBounds();
    }

    public class SortOptionsDescriptor
    {
        public int InMemoryRecordLimit { get; set; }
        public int MaxTempFileUsage { get; set; }
        public bool EnableCompression { get; set; }
    }

    public class SortConfigurationBounds
    {
        public SortCacheBounds InternalBounds { get; set; }
        public SortCacheBounds ExternalBounds { get; set; }
    }

    public class SortCacheBounds
    {
        public int Min { get; set; }
        public int Max { get; set; }
    }
}

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Security
{
    public interface ISecurityService
    {
        bool HasPermission(string id, string type, int permission);
        bool HasDefaultOrOverridePermission(string type, int permission);
    }
}

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.ServiceProductService
{
    public interface IServiceProductService
    {
        ServiceDescriptor[] GetServices();
    }

    public class ServiceDescriptor
    {
        public string Name { get; set; }
    }
}

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Services
{
    using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewFile;

    public interface IVariableFormatFileRuntimeService
    {
        string GetSchema(StreamDataSourceReaderConfiguration inputConfig);
    }
}
