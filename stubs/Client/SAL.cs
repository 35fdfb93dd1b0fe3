// Stand-in for the service access layer (SAL) and the server behind it, which can't be had: the
// connection, ACLs, sort configuration, file server connections and deployed services are what
// their caller sets; file preview and schema reading do the server's work on local files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewFile;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;
using Elvizo.ESD.SAL.Services.Internal;
using Elvizo.ESD.WebServiceProxies.VariableFormatFileRuntimeManagerService;
using ProxyServiceDescriptor = Elvizo.ESD.WebServiceProxies.ServiceProductService.ServiceDescriptor;

namespace Elvizo.ESD.SAL
{
    public class ServiceFacade
    {
        public static ServiceFacade Instance { get; } = new ServiceFacade();

        public ServiceConnection Connection { get; set; } = new ServiceConnection();
        public AclService AclService { get; set; } = new AclService();
        public ISortConfigurationManager SortConfigurationService { get; set; } = new SortConfigurationManager();
    }

    /// <summary>The connection to the server, as the client's logon sets it.</summary>
    public class ServiceConnection
    {
        public string UserName { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string Host { get; set; } = "localhost";
        public int Port { get; set; }
        public bool SecureConnection { get; set; }
        public string SessionCookie { get; set; }

        public string GetUrl(string path)
        {
            return (SecureConnection ? "https" : "http") + "://" + Host + ":" + Port + path;
        }

        public string GetUrlWithoutPort(string protocol, string host, string path)
        {
            return protocol + "://" + host + path;
        }

        public string GetAuthorizationHeaderString()
        {
            return "Authorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(UserName + ":" + Password));
        }

        public string GetCookieHeaderString()
        {
            return "Cookie: " + SessionCookie;
        }
    }

    public class FileServerServiceFactory
    {
        public static FileServerServiceFactory Instance { get; } = new FileServerServiceFactory();

        public IFileServerManager FileServerService { get; set; } = new FileServerManager();
    }

    /// <summary>The server's default file server connection; none until one is set.</summary>
    public class FileServerManager : IFileServerManager
    {
        public FileServerConnection DefaultConnection { get; set; }

        public FileServerConnection[] GetFileServerConnections()
        {
            throw new NotSupportedException();
        }

        public FileServerConnection GetDefaultFileServerConnection()
        {
            return DefaultConnection;
        }

        public DirectoryItem[] FindDirectoryItems(string connectionName, string dirName, string fileNamePattern)
        {
            throw new NotSupportedException();
        }

        public DirectoryItem[] AdministrativeFindDirectoryItems(string connectionName, string dirName)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>The server's sort configuration and bounds, null until set.</summary>
    public class SortConfigurationManager : ISortConfigurationManager
    {
        public SortConfiguration Configuration { get; set; }
        public SortConfigurationBounds Bounds { get; set; }

        public SortConfiguration GetSortConfiguration()
        {
            return Configuration;
        }

        public SortConfigurationBounds GetSortConfigurationBounds()
        {
            return Bounds;
        }
    }
}

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>The permissions the server grants; a null id grants the whole type.</summary>
    public class AclService
    {
        private readonly HashSet<string> grants = new HashSet<string>();

        public void Grant(string id, string type, int permission)
        {
            grants.Add(id + "|" + type + "|" + permission);
        }

        public bool HasPermission(string id, string type, int permission)
        {
            return grants.Contains(id + "|" + type + "|" + permission);
        }

        public bool HasDefaultOrOverridePermission(string type, int permission)
        {
            return HasPermission(null, type, permission) || HasPermission(null, "Default", permission);
        }
    }

    /// <summary>The files the server reads: local paths, esfile://host/path and handed-over esclient:guid files.</summary>
    internal static class ServerFiles
    {
        internal static readonly Dictionary<string, byte[]> HandedOver = new Dictionary<string, byte[]>();

        internal static string LocalPath(string url)
        {
            const string esfile = "esfile://";
            return url.StartsWith(esfile) ? url.Substring(url.IndexOf('/', esfile.Length)) : url;
        }

        internal static string ReadText(string url, string encoding)
        {
            Encoding enc = string.IsNullOrEmpty(encoding) ? Encoding.UTF8 : Encoding.GetEncoding(encoding);
            if (url.StartsWith("esclient:"))
            {
                byte[] bytes;
                if (!HandedOver.TryGetValue(url.Substring("esclient:".Length), out bytes))
                {
                    throw new FileNotFoundException("No file was handed over as " + url);
                }
                return enc.GetString(bytes);
            }
            return File.ReadAllText(LocalPath(url), enc);
        }

        /// <summary>"0D0A" gives "\r\n".</summary>
        internal static string FromHex(string hex)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i + 1 < (hex ?? "").Length; i += 2)
            {
                text.Append((char)Convert.ToInt32(hex.Substring(i, 2), 16));
            }
            return text.ToString();
        }

        internal static string[] Records(string text, string separator)
        {
            return text.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal static IEnumerable<string> Chunks(string text, int length)
        {
            for (int i = 0; i < text.Length; i += length)
            {
                yield return text.Substring(i, Math.Min(length, text.Length - i));
            }
        }

        internal static Exception Failure(string operation, Exception reason)
        {
            return new Exception(operation + " threw exception: " + reason.Message, reason);
        }
    }

    /// <summary>The server's preview of stream data sources: reads the file that the configuration names.</summary>
    public class PreviewFileManagerService
    {
        public PreviewResponse PreviewFile(StreamDataSourceReaderConfiguration config)
        {
            try
            {
                IEnumerable<string[]> records;
                if (config is XMLStreamDataSourceReaderConfiguration)
                {
                    records = ReadXml((XMLStreamDataSourceReaderConfiguration)config);
                }
                else if (config is FWStreamDataSourceReaderConfiguration)
                {
                    records = ReadFixed((FWStreamDataSourceReaderConfiguration)config);
                }
                else
                {
                    records = ReadCsv((CSVStreamDataSourceReaderConfiguration)config);
                }
                return new PreviewResponse { Records = records.Select(r => new PreviewRecord(r)).ToArray() };
            }
            catch (Exception ex)
            {
                throw ServerFiles.Failure("PreviewFile", ex);
            }
        }

        /// <summary>One type a column: "integer", "double" or "string".</summary>
        public FieldsDataTypeResponse DetectType(StreamDataSourceReaderConfiguration config)
        {
            try
            {
                List<string[]> records = ReadCsv((CSVStreamDataSourceReaderConfiguration)config);
                int columns = records.Count == 0 ? 0 : records[0].Length;
                string[] types = new string[columns];
                for (int c = 0; c < columns; c++)
                {
                    List<string> values = records.Where(r => c < r.Length).Select(r => r[c]).ToList();
                    long whole;
                    double number;
                    types[c] = values.All(v => long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole)) ? "integer"
                        : values.All(v => double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) ? "double"
                        : "string";
                }
                return new FieldsDataTypeResponse { fieldDataType = types };
            }
            catch (Exception ex)
            {
                throw ServerFiles.Failure("DetectType", ex);
            }
        }

        private static List<string[]> ReadCsv(CSVStreamDataSourceReaderConfiguration config)
        {
            string delimiter = ServerFiles.FromHex(config.DelimiterAsHex);
            string qualifier = ServerFiles.FromHex(config.TextQualifierAsHex);
            List<string[]> records = new List<string[]>();
            foreach (string line in ServerFiles.Records(ServerFiles.ReadText(config.Url, config.Encoding), ServerFiles.FromHex(config.LineSeparatorAsHex)))
            {
                List<string> fields = new List<string>();
                StringBuilder field = new StringBuilder();
                bool quoted = false;
                for (int i = 0; i < line.Length; i++)
                {
                    if (qualifier.Length > 0 && string.CompareOrdinal(line, i, qualifier, 0, qualifier.Length) == 0)
                    {
                        i += qualifier.Length - 1;
                        if (quoted && string.CompareOrdinal(line, i + 1, qualifier, 0, qualifier.Length) == 0)
                        {
                            field.Append(qualifier);
                            i += qualifier.Length;
                        }
                        else
                        {
                            quoted = !quoted;
                        }
                    }
                    else if (!quoted && string.CompareOrdinal(line, i, delimiter, 0, delimiter.Length) == 0)
                    {
                        fields.Add(field.ToString());
                        field.Clear();
                        i += delimiter.Length - 1;
                    }
                    else
                    {
                        field.Append(line[i]);
                    }
                }
                fields.Add(field.ToString());
                if (config.StrictlyEnforceColumnCount && records.Count > 0 && fields.Count != records[0].Length)
                {
                    throw new InvalidDataException(string.Format("Record {0} has {1} fields; {2} were expected.", records.Count + 1, fields.Count, records[0].Length));
                }
                records.Add(fields.ToArray());
            }
            if (config.SkipFirstRow && records.Count > 0)
            {
                records.RemoveAt(0);
            }
            return records;
        }

        private static IEnumerable<string[]> ReadFixed(FWStreamDataSourceReaderConfiguration config)
        {
            string text = ServerFiles.ReadText(config.Url, config.Encoding);
            LSStreamDataSourceReaderConfiguration ls = config as LSStreamDataSourceReaderConfiguration;
            IEnumerable<string> records = ls != null
                ? ServerFiles.Records(text, ServerFiles.FromHex(ls.LineSeparatorAsHex))
                : ServerFiles.Chunks(text, config.RecordLength);
            return records.Select(record => config.Fields.Select(f =>
            {
                int start = Math.Min(f.StartPosition - 1, record.Length);
                return f.Length > 0 ? record.Substring(start, Math.Min(f.Length, record.Length - start)) : record.Substring(start);
            }).ToArray()).ToList();
        }

        private static IEnumerable<string[]> ReadXml(XMLStreamDataSourceReaderConfiguration config)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            if (!string.IsNullOrEmpty(config.XSDUrl))
            {
                settings.Schemas.Add(null, ServerFiles.LocalPath(config.XSDUrl));
                settings.ValidationType = ValidationType.Schema;
            }
            XmlDocument document = new XmlDocument();
            using (XmlReader reader = XmlReader.Create(new StringReader(ServerFiles.ReadText(config.Url, config.Encoding)), settings))
            {
                document.Load(reader);
            }
            return document.DocumentElement.ChildNodes.OfType<XmlElement>()
                .Select(element => (config.XPaths ?? new string[0]).Select(xpath =>
                {
                    XmlNode node = element.SelectSingleNode(xpath);
                    return node == null ? null : node.InnerText;
                }).ToArray()).ToList();
        }
    }

    /// <summary>The server's variable-format schema reader: the distinct record tags of a file, as XML.</summary>
    public class VariableFormatRuntimeManagerService
    {
        public string GetSchema(variableFormatConfigurationMetadata config)
        {
            try
            {
                string text = ServerFiles.ReadText(config.url, config.encoding);
                string separator = ServerFiles.FromHex(config.lineSeparator);
                variableFormatCSVConfigurationMetadata csv = config as variableFormatCSVConfigurationMetadata;
                variableFormatFWConfigurationMetadata fw = config as variableFormatFWConfigurationMetadata;
                IEnumerable<string> records = csv != null || separator.Length > 0
                    ? ServerFiles.Records(text, separator)
                    : ServerFiles.Chunks(text, fw.recordLength);
                IEnumerable<string> tags = records.Select(record => csv != null
                    ? record.Split((char)csv.tagDelimiter)[0]
                    : record.Substring(fw.startPosition - 1, Math.Min(config.tagWidth, record.Length - fw.startPosition + 1)));
                return new XElement(config.rootTag, tags.Distinct().Select(tag => new XElement(XmlConvert.EncodeLocalName(tag)))).ToString();
            }
            catch (Exception ex)
            {
                throw ServerFiles.Failure("GetSchema", ex);
            }
        }
    }
}

namespace Elvizo.ESD.SAL.AuthorizedServices
{
    /// <summary>The services deployed on the server, as their caller sets them.</summary>
    public class RuntimeServiceProductService
    {
        public static ProxyServiceDescriptor[] Deployed { get; set; }

        public ProxyServiceDescriptor[] getServices()
        {
            return Deployed;
        }
    }
}

namespace Elvizo.ESD.SAL.DataTypes.Formatters
{
    public interface IInternalDataTypeFormatter { }
    public class InternalDataTypeFormatter : IInternalDataTypeFormatter { }
    public interface IDisplayDataTypeFormatter { }
    public class DisplayDataTypeFormatter : IDisplayDataTypeFormatter { }
}

namespace Elvizo.ESD.WebServiceProxies.Information
{
    public class BaseWebServiceInitializerImpl { }
}

namespace Elvizo.ESD.WebServiceProxies.ServiceProductService
{
    public class ServiceDescriptor
    {
        public string name;
    }
}

namespace Elvizo.ESD.WebServiceProxies.VariableFormatFileRuntimeManagerService
{
    public class variableFormatConfigurationMetadata
    {
        public string encoding;
        public string url;
        public bool strictlyEnforceColumnCount;
        public string lineSeparator;
        public string rootTag;
        public int tagWidth;
    }

    public class variableFormatCSVConfigurationMetadata : variableFormatConfigurationMetadata
    {
        public ushort delimiter;
        public ushort tagDelimiter;
        public ushort textQualifier;
    }

    public class variableFormatFWConfigurationMetadata : variableFormatConfigurationMetadata
    {
        public int recordLength;
        public int startPosition;
    }
}
