/*
 * Exercises assorted plug-in SDK support code: building variable-format schemas with file server
 * permission checks, a chunked HTTP upload stream, localized script operators, wrapping of stage
 * option views, status field exclusions and an event-raising hashtable. The constructor sets a
 * connection with credentials and a session cookie, which the upload test expects to see in its
 * request headers. It also installs a fresh ACL service and registers a FileServerManager on the
 * FileServerServiceFactory singleton, so tests can set a default file server connection. Runtime
 * reaches the schema service through a context without a stage model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.ExpressionEditor;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.Dataflows.Stages.Views.Options;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewFile;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Services;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Builders;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Factory;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Util;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.Services;
using Elvizo.ESDCommonUI;
using Spring.Objects.Factory;
using Xunit;

namespace Elvizo.ESD.Tests
{
    public class SupportTests
    {
        /// <summary>
        /// The same entity name is used both when granting access and in the expected denial
        /// messages.
        /// </summary>
        private const string FileServerEntity = "Resource Connection.File Server Connection";
        private readonly FileServerManager fileServers = new FileServerManager();

        public SupportTests()
        {
            ServiceFacade.Instance.Connection = new ServiceConnection { UserName = "ana", Password = "pw", Host = "localhost", Port = 8080, SessionCookie = "JSESSIONID=42" };
            ServiceFacade.Instance.AclService = new AclService();
            FileServerServiceFactory.Instance.FileServerService = fileServers;
        }

        private static IVariableFormatFileRuntimeService Runtime()
        {
            return PlugInContextFactory.Create(new ViewStateImpl(false, true), null, null).GetInterface<IVariableFormatFileRuntimeService>();
        }

        private static string[] Tags(string schema)
        {
            // Returns the local names of the root's direct children in document order.
            return XElement.Parse(schema).Elements().Select(e => e.Name.LocalName).ToArray();
        }

        [Fact]
        public void SchemaOfALocalFileHandedToTheServer()
        {
            // With the "esclient" protocol the local file is read without any file server grant.
            // The tag delimiter equals the field delimiter, so the first field of each line is its
            // tag.
            VariableFormatCSVDataSourceReaderConfiguration config = new VariableFormatCSVDataSourceReaderConfiguration
            {
                Protocol = "esclient", Path = PreviewTests.WriteFile("H,1\nD,2\nD,3\nT,9\n"), DelimiterAsHex = "2C", TagDelimiterAsHex = "2C", LineSeparatorAsHex = "0A", RootTag = "records"
            };
            string schema = Runtime().GetSchema(config);
            Assert.Equal("records", XElement.Parse(schema).Name.LocalName);
            // The lines H, D, D, T give each distinct tag once, in first-seen order, under the
            // RootTag root.
            Assert.Equal(new[] { "H", "D", "T" }, Tags(schema));
        }

        [Fact]
        public void SchemaOfAFileOnTheDefaultFileServer()
        {
            fileServers.DefaultConnection = new FileServerConnection { Name = "fs" };
            // The default file server "fs" is granted access at 1.
            ServiceFacade.Instance.AclService.Grant("fs", FileServerEntity, 1);
            VariableFormatFWDataSourceReaderConfiguration config = new VariableFormatFWDataSourceReaderConfiguration
            {
                Host = "localhost", Path = PreviewTests.WriteFile("xAAxxxBBxxxAAy"), RecordLength = 5, TagStartPosition = 2, TagWidth = 2, RootTag = "r"
            };
            // Length 5 cuts the 14 characters into xAAxx, xBBxx and xAAy. The tag starts at
            // 1-based position 2 with width 2, giving AA, BB, AA, so two distinct tags.
            Assert.Equal(new[] { "AA", "BB" }, Tags(Runtime().GetSchema(config)));
        }

        [Fact]
        public void SchemaIsRefusedWithoutReadPermissionOrDefaultFileServer()
        {
            VariableFormatLSDataSourceReaderConfiguration config = new VariableFormatLSDataSourceReaderConfiguration { Host = "localhost", Path = PreviewTests.WriteFile("A\n"), LineSeparatorAsHex = "0A", TagStartPosition = 1, TagWidth = 1, RootTag = "r" };
            // With no default file server at all, the request is denied.
            Assert.Equal(FileServerEntity + ": Access is denied", Assert.Throws<Exception>(() => Runtime().GetSchema(config)).Message);
            fileServers.DefaultConnection = new FileServerConnection { Name = "fs" };
            ServiceFacade.Instance.AclService.Grant("fs", FileServerEntity, 2);
            // A grant at 2 instead of the 1 used above is still denied.
            Assert.Equal(FileServerEntity + ": Access is denied", Assert.Throws<Exception>(() => Runtime().GetSchema(config)).Message);
        }

        [Fact]
        public void ChunkedUploadSendsHeadersThenChunks()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                ChunkedUploadStream upload = new ChunkedUploadStream("localhost", ((IPEndPoint)listener.LocalEndpoint).Port, "/upload");
                // The accept runs after the stream is created, so the test relies on the
                // constructor opening the connection. Otherwise the accept would block.
                using (TcpClient server = listener.AcceptTcpClient())
                {
                    upload.Write(new byte[10000], 0, 10000);
                    upload.Flush();
                    // Closing ends the request, so CopyTo reaches the end of the stream instead of
                    // waiting.
                    upload.Close();
                    MemoryStream received = new MemoryStream();
                    server.GetStream().CopyTo(received);
                    string text = Encoding.ASCII.GetString(received.ToArray());
                    // The body begins after the blank line that ends the headers.
                    int body = text.IndexOf("\r\n\r\n") + 4;
                    Assert.StartsWith("POST /upload HTTP/1.1\r\n", text);
                    // Credentials are sent as Basic auth of "user:password" in Base64, followed
                    // directly by the session cookie.
                    Assert.Contains("\r\nAuthorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("ana:pw")) + "\r\nCookie: JSESSIONID=42\r\n", text);
                    List<string> sizes = new List<string>();
                    for (int pos = body; pos < text.Length;)
                    {
                        int end = text.IndexOf("\r\n", pos);
                        string size = text.Substring(pos, end - pos);
                        sizes.Add(size);
                        // Each chunk is a hex size line, then that many bytes, then CRLF. The
                        // parse skips the size line's CRLF, the data and the closing CRLF.
                        pos = end + 2 + Convert.ToInt32(size, 16) + 2;
                    }
                    // The sizes are hex: 0x1000 is 4096, so 4096 + 4096 + 0x710 (1808) = 10000,
                    // then a zero-size chunk ends the body.
                    Assert.Equal(new[] { "1000", "1000", "710", "0" }, sizes);
                    Assert.EndsWith("\r\n0\r\n\r\n", text);
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        private static Dictionary<string, IExpressionOperator> OperatorsUnder(string culture)
        {
            CultureInfo previous = Thread.CurrentThread.CurrentUICulture;
            // Reflection clears the static operator cache so the operators are rebuilt under the
            // chosen culture. The finally block restores the caller's culture.
            typeof(ScriptOperatorsImpl).GetField("scriptOperators", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                return new ScriptOperatorsImpl().GroovyScriptOperators;
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = previous;
            }
        }

        [Fact]
        public void ScriptOperatorsWithTheirImages()
        {
            Dictionary<string, IExpressionOperator> operators = OperatorsUnder("en-US");
            Assert.Equal(17, operators.Count);
            // Every one of the 17 operators carries a 16-pixel-wide image.
            Assert.All(operators.Values.Cast<ExpressionOperatorImpl>(), o => Assert.Equal(16, o.Image.Width));
            ExpressionOperatorImpl greater = (ExpressionOperatorImpl)operators["IsGreaterThan"];
            Assert.True(greater.NumericStringsOnly && greater.HasValue);
            // IsGreaterThan accepts only numeric strings and takes a value; IsNull takes no value.
            Assert.False(((ExpressionOperatorImpl)operators["IsNull"]).HasValue);
            Assert.Contains("integer", greater.ValueTypes);
            Assert.IsType<ExpressionControl>(new ScriptOperatorsImpl().CreateExpressionControl());
        }

        [Fact]
        public void ScriptOperatorsFallBackToEnglish()
        {
            // French gives the same operator keys as English, so the key set does not depend on
            // the UI culture.
            Assert.Equal(OperatorsUnder("en-US").Keys, OperatorsUnder("fr-FR").Keys);
        }

        /// <summary>
        /// A dictionary-backed Spring object factory. Asking for a name it does not hold throws
        /// KeyNotFoundException.
        /// </summary>
        private class ObjectFactory : Dictionary<string, object>, IObjectFactory
        {
            public object GetObject(string name) { return this[name]; }
        }

        private class StageOptionsModel : IStageOptionsModel { }

        [Fact]
        public void BuilderWrapsStageOptionViewsOnly()
        {
            ObjectFactory context = new ObjectFactory { { "csv-model", new StageOptionsModel() }, { "other-model", new object() }, { "ViewManager", new ViewManager() } };
            // ModelManager takes the factory itself, so it is added after the other entries exist.
            context["ModelManager"] = new ModelManager(context);
            // The builder's constructor is not public, so it is created through reflection with
            // NonPublic flags.
            DataflowPlugInViewBuilder builder = (DataflowPlugInViewBuilder)Activator.CreateInstance(typeof(DataflowPlugInViewBuilder),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { new CommonEditorDialogFactory() }, null);
            builder.ApplicationContext = context;
            builder.EventMediator = new EventMediator();
            object view = new object();
            // For "csv-view" the builder finds "csv-model", which is a stage options model, so the
            // view is wrapped with the mediator and managers taken from the factory.
            DataflowNodeOptionsView wrapped = Assert.IsType<DataflowNodeOptionsView>(builder.BuildPlugInView(view, "csv-view"));
            Assert.Equal("csv-model", wrapped.ModelName);
            Assert.Same(builder.EventMediator, wrapped.EventMediator);
            Assert.Same(context["ModelManager"], wrapped.ModelManager);
            Assert.Same(context["ViewManager"], wrapped.ViewManager);
            // "other-model" is a plain object, so the view comes back unchanged.
            Assert.Same(view, builder.BuildPlugInView(view, "other-view"));
        }

        [Fact]
        public void StatusFieldExclusions()
        {
            StatusFieldManager manager = new StatusFieldManager { ExcludeList = new[] { "Name", "Type" } };
            Assert.True(manager.ContainsItem("Type"));
            manager.ExcludeList = new[] { "Size" };
            // Setting ExcludeList replaces the earlier list instead of adding to it.
            Assert.False(manager.ContainsItem("Type"));
            Assert.True(manager.ContainsItem("Size"));
        }

        [Fact]
        public void EventHashtableRaisesAfterEachChange()
        {
            EventHashtable table = new EventHashtable();
            int changes = 0;
            table.DictionaryChanged += (s, e) => changes++;
            table.Add("a", 1);
            table["a"] = 1;
            Assert.Throws<ArgumentException>(() => table.Add("a", 2));
            table.Remove("a");
            table.Clear();
            // Add, the indexer set (even to the same value), Remove and Clear each raise once,
            // giving 4. The refused duplicate Add raises nothing.
            Assert.Equal(4, changes);
        }
    }
}
