using System;
using System.Collections.Generic;

using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Services;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.DataSource;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.ProductResourceConfiguration;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewStage;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.PreviewFile;
using Elvizo.ESD.SAL.DataTypes.Formatters;
using Elvizo.ESD.Dataflows.TypeConversion;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Sort;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Security;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.ServiceProductService;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Factory
{
	/// <summary>
	/// Enables a Data Services 4.x plug-in to create or access framework interfaces.
	/// </summary>
	public class PlugInInterfaceFactory: IPlugInInterfaceFactory
	{
		#region "Inner Declarations"
		/// <summary>
		/// Factory for interfaces whose implementation is built anew on each request.
		/// </summary>
		delegate object Create();
		#endregion "Inner Declarations"

		#region "Member Variables"
		/// <summary>
		/// One shared instance per interface type; later registrations for the same type replace
		/// earlier ones.
		/// </summary>
		private Dictionary<Type, object> interfaces;										// Stores implementations of interfaces.
		private Dictionary<Type, Create> interfacesForDynamicCreation;	// Stores delegates to create interface implementations when requested.
		#endregion "Member Variables"

		#region "Constructors"
		/// <summary>
		/// Initializes a new instance of the PluginInterfaceFactory class with the specified interface implementations.
		/// </summary>
		/// <param name="portInfo">Implementation of IPortInfo for this instance.</param>
		/// <param name="serverConnectionInfo">Implementation of IServerConnectionInfo for this instance.</param>
		/// <param name="viewState">Implementation of IViewState for this instance.</param>
		/// <param name="commonEditorDialogFactory">Editor launching</param>
		/// <param name="dataflowTypeConversionOptions">Implementation of IDataflowTypeConversionOptions for this instance.</param>
		public PlugInInterfaceFactory(
			IPortInfo portInfo, 
			IServerConnectionInfo serverConnectionInfo, 
			IViewState viewState, 
			CommonEditorDialogFactory commonEditorDialogFactory,
			IDataflowTypeConversionOptions dataflowTypeConversionOptions)
		{
			Initialize(
				portInfo, 
				serverConnectionInfo, 
				viewState, 
				commonEditorDialogFactory,
				dataflowTypeConversionOptions);
		}

		/// <summary>
		/// Initializes a new instance of the PluginInterfaceFactory class with empty interface implementations.
		/// </summary>
		public PlugInInterfaceFactory()
		{
			// Without connection info or view state, IServerConnectionInfo and IViewState are not
			// registered and GetInterface throws for them.
			Initialize(null, null, null, null,null); // For Table Transforms
		}

		/// <summary>
		/// Initializes a new instance of the PluginInterfaceFactory class with empty interface implementations.
		/// </summary>
		/// <param name="commonEditorDialogFactory">Editor launching</param>
		public PlugInInterfaceFactory(CommonEditorDialogFactory commonEditorDialogFactory)
		{
			Initialize(null, null, null, commonEditorDialogFactory, null); // For Table Transforms
		}

		private void Initialize(
			IPortInfo portInfo, 
			IServerConnectionInfo serverConnectionInfo, 
			IViewState viewState, 
			CommonEditorDialogFactory commonEditorDialogFactory,
			IDataflowTypeConversionOptions dataflowTypeConversionOptions)
		{
			this.interfaces = new Dictionary<Type, object>();
			this.interfacesForDynamicCreation = new Dictionary<Type, Create>();

			// The same port info object backs both IPortInfo and IStageDataflowOptions, so it must
			// implement both.
			RegisterInterface(typeof(IPortInfo), portInfo ?? new NullPortInfoImpl());
			RegisterInterface(typeof(IStageDataflowOptions), portInfo ?? new NullPortInfoImpl());
			if (serverConnectionInfo != null)
			{
				RegisterInterface(typeof(IServerConnectionInfo), serverConnectionInfo);
			}
			if (viewState != null)
			{
				RegisterInterface(typeof(IViewState), viewState);
				// Registers the concrete type too; when viewState is not a ViewStateImpl the cast
				// yields null and RegisterInterface throws.
				RegisterInterface(typeof(ViewStateImpl), viewState as ViewStateImpl);
			}
			// Always registered, even with a null dialog factory.
			RegisterInterface(typeof(IDialog), new DialogImpl(commonEditorDialogFactory));

			// Registered by delegate, so each request returns a fresh LogImpl rather than a shared
			// one.
			RegisterCreateInterface(typeof(IPlugInLog), new Create(CreateLog));

			RegisterInterface(typeof(IWebServiceInitializer), new WebServiceInitializerImpl());
			RegisterInterface(typeof(IRuntimeWebServiceInitializer), new RuntimeWebServiceInitializerImpl());
			RegisterInterface(typeof(IWebClientInitializer), new WebClientInitializerImpl());
			RegisterInterface(typeof(IXmlTextReaderInitializer), new XmlTextReaderInitializerImpl());
			RegisterInterface(typeof(IResource), new ResourceImpl());
			RegisterInterface(typeof(IFieldFactory), new FieldFactoryImpl());
			RegisterInterface(typeof(IScriptOperators), new ScriptOperatorsImpl());
			RegisterInterface(typeof(ISortConfigurationService), new SortConfigurationServiceImpl());
			RegisterInterface(typeof(IPreviewStageService), new PreviewStageServiceImpl());
			RegisterInterface(typeof(IPreviewFileService), new PreviewFileServiceImpl());
			RegisterInterface(typeof(IFileServerService), new FileServerServiceImpl());
			RegisterInterface(typeof(IDataSourceService), new DataSourceServiceImpl());
			RegisterInterface(typeof(IProductResourceConfigurationService), new ProductResourceConfigurationServiceImpl());
			RegisterInterface(typeof(IStage), new StageImpl());
			RegisterInterface(typeof(IVariableFormatFileRuntimeService), new VariableFormatFileRuntimeServiceImpl());

			RegisterInterface(typeof(IHorizontalAlignAdjustment), new HorizontalAlignAdjustmentImpl());
			RegisterInterface(typeof(ILocaleService), new LocaleServiceImpl());
			RegisterInterface(typeof(ISystemTypeConversionOptions), new SystemTypeConversionOptionsImpl());
			// Falls back to a null-object implementation so the entry can always be registered.
			RegisterInterface(typeof(IDataflowTypeConversionOptions), dataflowTypeConversionOptions ?? new NullDataflowTypeConversionOptions());

			RegisterInterface(typeof(ISecurityService), new SecurityServiceImpl());

			RegisterInterface(typeof(IInternalDataTypeFormatter), new InternalDataTypeFormatter());
			RegisterInterface(typeof(IDisplayDataTypeFormatter), new DisplayDataTypeFormatter());

			RegisterInterface(typeof(IServiceProductService), new ServiceProductServiceImpl());
		}
		#endregion "Constructors"

		#region "IPlugInInterfaceFactory Implementation"
		/// <summary>
		/// Returns the interface of the specified type.
		/// </summary>
		/// <typeparam name="T">Type of interface to return.</typeparam>
		/// <returns>Interface of the specified type.</returns>
		public T GetInterface<T>() where T: class
		{
			// Returns null when the registered object does not implement T rather than throwing.
			return GetInterface(typeof(T)) as T;
		}

		/// <summary>
		/// Returns the interface of the specified type.
		/// </summary>
		/// <param name="interfaceType">Type of interface to return.</param>
		/// <returns>Interface of the specified type.</returns>
		public object GetInterface(Type interfaceType)
		{
			if (interfaceType == null)
			{
				throw new ArgumentNullException("interfaceType");
			}

			// Was the interface registered?
			if (this.interfaces.ContainsKey(interfaceType))
			{
				// Fixed registrations are checked before delegates, so a type in both maps returns
				// the shared instance.
				return this.interfaces[interfaceType];
			}

			// Was the interface registered via delegate?
			if (this.interfacesForDynamicCreation.ContainsKey(interfaceType))
			{
				return this.interfacesForDynamicCreation[interfaceType]();
			}

			// Throw exception.
			throw new ArgumentException(
				string.Format(Properties.Resources.UnsupportedInterfaceErrMsg, interfaceType),
				"interfaceType");
		}
		#endregion "IPlugInInterfaceFactory Implementation"

		#region "Private Methods"
		/// <summary>
		/// Rejects null implementations, so GetInterface never returns null for a fixed
		/// registration.
		/// </summary>
		private void RegisterInterface(Type interfaceType, object implementation)
		{
			if (interfaceType == null)
			{
				throw new ArgumentNullException("interfaceType");
			}
			if (implementation == null)
			{
				throw new ArgumentNullException("implementation");
			}
			this.interfaces[interfaceType] = implementation;
		}

		private void RegisterCreateInterface(Type interfaceType, Create create)
		{
			if (interfaceType == null)
			{
				throw new ArgumentNullException("interfaceType");
			}
			if (create == null)
			{
				throw new ArgumentNullException("create");
			}
			this.interfacesForDynamicCreation[interfaceType] = create;
		}

		private object CreateLog()
		{
			return new LogImpl();
		}
		#endregion "Private Methods"
	}
}
