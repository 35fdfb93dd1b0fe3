/*
 * Tests how PlugInContextFactory builds plug-in contexts and what each interface served by
 * GetInterface does. The constructor replaces the connection, ACL service and sort configuration
 * service on the shared ServiceFacade singleton, so every test reads known server state. FromStage
 * wraps a Stage in a minimal stage model so that server id and port info can be checked. Current
 * builds a context without a stage model, and the remaining tests use it to reach the
 * server-backed services. The sort manager is kept in a field because some tests change its
 * configuration and bounds after the context exists.
 */
using System;
using System.Net;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Security;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.ServiceProductService;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Sort;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Factory;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.AuthorizedServices;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;
using Xunit;
using ProxyServiceDescriptor = Elvizo.ESD.WebServiceProxies.ServiceProductService.ServiceDescriptor;
using SortConfigurationBounds = Elvizo.ESD.SAL.DataTypes.SortConfigurationBounds;

namespace Elvizo.ESD.Tests
{
    public class PlugInContextTests
    {
        /// <summary>
        /// This same instance is registered on the facade, so setting its Configuration or Bounds
        /// later changes what the sort service returns.
        /// </summary>
        private readonly SortConfigurationManager sort = new SortConfigurationManager();

        public PlugInContextTests()
        {
            ServiceFacade.Instance.Connection = new ServiceConnection { UserName = "ana", Host = "localhost", Port = 8080 };
            ServiceFacade.Instance.AclService = new AclService();
            ServiceFacade.Instance.SortConfigurationService = sort;
        }

        /// <summary>
        /// A minimal IStageModel whose DataflowNode carries the stage the factory reads from.
        /// </summary>
        private class StageModel : IStageModel
        {
            public object DataflowNode { get; set; }
        }

        private static PlugInContextImpl FromStage(Stage stage)
        {
            // The cast is needed because ServerId is only exposed on the implementation type.
            return (PlugInContextImpl)PlugInContextFactory.Create(new StageModel { DataflowNode = stage }, new ViewStateImpl(false, true), null, null);
        }

        private static IPlugInContext Current()
        {
            return PlugInContextFactory.Create(new ViewStateImpl(false, true), null, null);
        }

        [Fact]
        public void StageModelGivesPortInfoAndServerId()
        {
            PlugInContextImpl context = FromStage(new Stage { ServerId = "s1" });
            Assert.Equal("s1", context.ServerId);
            // One port-info implementation serves both IPortInfo and IStageDataflowOptions.
            Assert.IsType<PortInfoImpl>(context.GetInterface<IPortInfo>());
            Assert.IsType<PortInfoImpl>(context.GetInterface<IStageDataflowOptions>());
        }

        [Fact]
        public void ServerIdFallsBackToTheLocalThenTheFirstDefaults()
        {
            Stage stage = new Stage();
            // The local entry comes second, so picking it shows that the local flag outranks list
            // order.
            stage.StageMetadata.StageInfo.Descriptor.serverStageDefaults = new[] { new serverStageDefaults { serverId = "first" }, new serverStageDefaults { serverId = "local", local = true } };
            Assert.Equal("local", FromStage(stage).ServerId);
            stage.StageMetadata.StageInfo.Descriptor.serverStageDefaults[1].local = false;
            // With no entry marked local, the first entry's id is used. With no defaults at all,
            // ServerId is null.
            Assert.Equal("first", FromStage(stage).ServerId);
            stage.StageMetadata.StageInfo.Descriptor.serverStageDefaults = null;
            Assert.Null(FromStage(stage).ServerId);
        }

        [Fact]
        public void NoStageGivesNullPortInfoAndNoServer()
        {
            // Casting null to IStageModel picks the stage-model overload rather than the one that
            // takes the view state first.
            PlugInContextImpl context = (PlugInContextImpl)PlugInContextFactory.Create((IStageModel)null, new ViewStateImpl(false, true), null, null);
            Assert.Null(context.ServerId);
            Assert.IsType<NullPortInfoImpl>(context.GetInterface<IPortInfo>());
        }

        [Fact]
        public void CurrentConnectionGivesTheServerConnectionInfo()
        {
            IServerConnectionInfo info = Current().GetInterface<IServerConnectionInfo>();
            // The port comes back as the string "8080", taken from the numeric Port of the
            // connection.
            Assert.Equal(new[] { "ana", "localhost", "8080" }, new[] { info.Username, info.ServerName, info.ServerPort });
            Assert.Equal("http://localhost:8080/managers/x", info.GetUrl("/managers/x"));
        }

        [Fact]
        public void PrimaryCreateRefusesMissingConnectionOrViewState()
        {
            ServerConnectionInfoImpl info = new ServerConnectionInfoImpl("ana", "localhost", "8080");
            // The five-argument overload checks its arguments by name; each call leaves out
            // exactly one of them.
            Assert.Equal("serverConnectionInfo", Assert.Throws<ArgumentNullException>(() => PlugInContextFactory.Create(null, null, new ViewStateImpl(false, true), null, null)).ParamName);
            Assert.Equal("viewState", Assert.Throws<ArgumentNullException>(() => PlugInContextFactory.Create(null, info, null, null, null)).ParamName);
        }

        /// <summary>
        /// An IViewState implementation that is not a ViewStateImpl.
        /// </summary>
        private class OtherViewState : IViewState
        {
            public bool IsActive { get; set; }
            public bool IsReadOnly { get; set; }
            public event EventHandler ActiveChanged;
            public event EventHandler ReadOnlyChanged;
        }

        [Fact]
        public void ViewStateOtherThanViewStateImplIsRefused()
        {
            // The test expects an ArgumentNullException even though a non-null view state is
            // passed.
            Assert.Throws<ArgumentNullException>(() => PlugInContextFactory.Create(new OtherViewState(), null, null));
        }

        [Fact]
        public void InterfacesAreSharedButLogsAreFresh()
        {
            IPlugInContext context = Current();
            context.GetInterface<IStage>().StageName = "Reader";
            // The IStage instance is kept, so a name set through one call can be read back through
            // the next.
            Assert.Equal("Reader", context.GetInterface<IStage>().StageName);
            // IPlugInLog is built anew on every request.
            Assert.NotSame(context.GetInterface<IPlugInLog>(), context.GetInterface<IPlugInLog>());
            ArgumentException ex = Assert.Throws<ArgumentException>(() => context.GetInterface<string>());
            // An unsupported type parameter fails with a message that names the type in
            // parentheses.
            Assert.StartsWith("Unsupported interface (System.String).", ex.Message);
        }

        [Fact]
        public void ViewStateRaisesEventsOnChangeOnly()
        {
            ViewStateImpl state = new ViewStateImpl(false, true);
            int active = 0, readOnly = 0;
            state.ActiveChanged += (s, e) => active++;
            state.ReadOnlyChanged += (s, e) => readOnly++;
            state.IsActive = true;
            state.IsReadOnly = false;
            // No events fire here, which shows the (false, true) state starts active and not
            // read-only, so these sets change nothing.
            Assert.Equal(0, active + readOnly);
            state.IsActive = false;
            state.IsReadOnly = true;
            // Each real flip raises its own event exactly once.
            Assert.Equal(new[] { 1, 1 }, new[] { active, readOnly });
        }

        [Fact]
        public void SecurityAsksTheAclService()
        {
            ServiceFacade.Instance.AclService.Grant("fs1", "Connection", 1);
            // A null id with entity "Default" records a default grant at 2.
            ServiceFacade.Instance.AclService.Grant(null, "Default", 2);
            ISecurityService security = Current().GetInterface<ISecurityService>();
            Assert.True(security.HasPermission("fs1", "Connection", 1));
            Assert.False(security.HasPermission("fs2", "Connection", 1));
            // The default check passes for 2 through the default grant. It fails for 1 because the
            // fs1 grant is tied to that one id.
            Assert.True(security.HasDefaultOrOverridePermission("Connection", 2));
            Assert.False(security.HasDefaultOrOverridePermission("Connection", 1));
        }

        [Fact]
        public void ServiceProductsAreTheDeployedServices()
        {
            // Deployed is static, so the test puts it back to null, which must then give an empty
            // list rather than fail.
            RuntimeServiceProductService.Deployed = new[] { new ProxyServiceDescriptor { name = "Sort" } };
            Assert.Equal("Sort", Current().GetInterface<IServiceProductService>().GetServices()[0].Name);
            RuntimeServiceProductService.Deployed = null;
            Assert.Empty(Current().GetInterface<IServiceProductService>().GetServices());
        }

        [Fact]
        public void SortConfigurationComesFromTheServer()
        {
            sort.Configuration = new SortConfiguration { internalCacheSize = 10, externalCacheSize = 20, useCompressedStream = true };
            SortOptionsDescriptor options = Current().GetInterface<ISortConfigurationService>().GetSortConfiguration();
            // internalCacheSize maps to InMemoryRecordLimit, externalCacheSize to
            // MaxTempFileUsage, and useCompressedStream to EnableCompression.
            Assert.Equal(new object[] { 10, 20, true }, new object[] { options.InMemoryRecordLimit, options.MaxTempFileUsage, options.EnableCompression });
        }

        [Fact]
        public void SortBoundsNullOrMissingGiveNullOrDefaults()
        {
            ISortConfigurationService service = Current().GetInterface<ISortConfigurationService>();
            // With no bounds stored on the server, the service returns null.
            Assert.Null(service.GetSortConfigurationBounds());
            sort.Bounds = new SortConfigurationBounds { externalBounds = new sortCacheBounds { min = 1, max = 9 } };
            Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Sort.SortConfigurationBounds bounds = service.GetSortConfigurationBounds();
            // Only external bounds are set, so the missing internal bounds come back as 0..0 while
            // the external ones keep 1..9.
            Assert.Equal(new[] { 0, 0, 1, 9 }, new[] { bounds.InternalBounds.Min, bounds.InternalBounds.Max, bounds.ExternalBounds.Min, bounds.ExternalBounds.Max });
        }

        [Fact]
        public void WebClientPointsAtTheServer()
        {
            IWebClientInitializer initializer = Current().GetInterface<IWebClientInitializer>();
            // BaseAddress is the server URL with the given path added.
            Assert.Equal("http://localhost:8080/managers/x", initializer.CreateWebClient("/managers/x").BaseAddress);
#pragma warning disable 612
            Assert.Throws<NotSupportedException>(() => initializer.Initialize(new WebClient()));
            Assert.Throws<NotSupportedException>(() => initializer.Initialize(new WebClient(), "/x"));
#pragma warning restore 612
        }

        [Fact]
        public void XmlTextReaderIsLeftAsItIs()
        {
            System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new System.IO.StringReader("<a/>"));
            Current().GetInterface<IXmlTextReaderInitializer>().Initialize(reader);
            // These are the reader's own default settings, so the assertions show Initialize
            // changed nothing.
            Assert.Equal(System.Xml.WhitespaceHandling.All, reader.WhitespaceHandling);
            Assert.True(reader.Namespaces);
        }
    }
}
