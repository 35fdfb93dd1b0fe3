using System;

using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.TypeConversion;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.ClientInterfaces;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Factory
{
	/// <summary>
	/// Creates plug-in contexts.
	/// </summary>
	public static class PlugInContextFactory
	{
		#region Static Methods
		#region General Create Methods
		/// <summary>
		/// Creates a PlugInContext.
		/// </summary>
		/// <param name="portInfo">Gets/Sets an instance of type <see cref="IPortInfo"/> to used with a context menu. 
		/// Can be null.</param>
		/// <param name="serverConnectionInfo">Gets/Sets an instance of <see cref="IServerConnectionInfo"/> that contains 
		/// connection information to the EnterpriseServer.</param>
		/// <param name="viewState">Gets/Sets <see cref="IViewState"/> that contains information to view properties.</param>
		/// <param name="commonEditorDialogFactory">Editor launching</param>
		/// <param name="eventMediator">the event mediated we will generate dataflow changed events on.</param>
		/// <returns></returns>
		public static IPlugInContext Create(IPortInfo portInfo, IServerConnectionInfo serverConnectionInfo, IViewState viewState, CommonEditorDialogFactory commonEditorDialogFactory, IEventMediator eventMediator)
		{
			// Passes a null server id, so contexts built this way carry no server.
			return Create(portInfo, serverConnectionInfo, viewState, commonEditorDialogFactory, eventMediator, null);
		}
		#endregion General Create Methods

		#region Specialized Create Methods
		/// <summary>
		/// Creates a PlugInContext from current connection information.
		/// </summary>
		/// <param name="viewState">Gets/Sets <see cref="IViewState"/> that contains information to view properties.</param>
		/// <param name="commonEditorDialogFactory">Editor launching</param>
		/// <param name="eventMediator">The event mediator we will generate dataflow changed events on<see cref="EventMediator"/></param>
		/// <returns></returns>
		public static IPlugInContext Create(IViewState viewState, CommonEditorDialogFactory commonEditorDialogFactory, IEventMediator eventMediator)
		{
			// We can also use Elvizo.ESD.Studio.Dialogs.ILogon, however this seems to be the
			// cleanest interface for these purposes.
			ServerConnectionInfoImpl serverConnectionInfo = new ServerConnectionInfoImpl(Elvizo.ESD.SAL.ServiceFacade.Instance.Connection.UserName, 
				Elvizo.ESD.SAL.ServiceFacade.Instance.Connection.Host, Convert.ToString(Elvizo.ESD.SAL.ServiceFacade.Instance.Connection.Port));
			// No stage here, so the port info is null; the primary factory then registers a
			// NullPortInfoImpl in its place.
			return PlugInContextFactory.Create(null, serverConnectionInfo, viewState, commonEditorDialogFactory, eventMediator);
		}

		/// <summary>
		/// Creates a PlugInContext from the passed in <see cref="IStageModel"/>.
		/// </summary>
		/// <param name="stageModel">A instance of <see cref="IStageModel"/> to set the context with</param>
		/// <param name="viewState">Gets/Sets <see cref="IViewState"/> that contains information to view properties.</param>
		/// <param name="commonEditorDialogFactory">Editor launching</param>
		/// <param name="eventMediator">The event mediator we will generate dataflow changed events on<see cref="EventMediator"/></param>
		/// <returns></returns>
		public static IPlugInContext Create(IStageModel stageModel, IViewState viewState, CommonEditorDialogFactory commonEditorDialogFactory, IEventMediator eventMediator)
		{
			IPortInfo portInfo = null;
			// A null model, or a node that is not an IDataflowStage, both fall through to the
			// empty port info below.
			IDataflowStage dataflowStage = stageModel == null ? null : stageModel.DataflowNode as IDataflowStage;
			string serverId = null;

			if (dataflowStage != null)
			{
				portInfo = new PortInfoImpl(dataflowStage);

				Stage stage = dataflowStage as Stage;
				if (stage != null)
				{
					// An explicit server id on the stage wins over the descriptor defaults.
					if (stage.ServerId != null)
					{
						serverId = stage.ServerId;
					}
					else if (stage.StageMetadata.StageInfo.Descriptor.serverStageDefaults != null)
					{
						// Prefers the local server's defaults; when none is local, the first entry
						// in the defaults list is used, which assumes the list is not empty.
						SAL.DataTypes.serverStageDefaults defaults = stage.StageMetadata.StageInfo.Descriptor.serverStageDefaults.GetLocalServer();
						serverId = (defaults != null) ? defaults.serverId : stage.StageMetadata.StageInfo.Descriptor.serverStageDefaults[0].serverId;
					}
				}
			}
			else
			{
				// Gives plug-ins a non-null IPortInfo even without a stage.
				portInfo = new NullPortInfoImpl();
			}

			// We can also use Elvizo.ESD.Studio.Dialogs.ILogon, however this seems to be the
			// cleanest interface for these purposes.
			ServerConnectionInfoImpl serverConnectionInfo = new ServerConnectionInfoImpl(SAL.ServiceFacade.Instance.Connection.UserName, 
				SAL.ServiceFacade.Instance.Connection.Host, Convert.ToString(SAL.ServiceFacade.Instance.Connection.Port));
			// serverId stays null when the node is not a Stage or neither source supplies one.
			return PlugInContextFactory.Create(portInfo, serverConnectionInfo, viewState, commonEditorDialogFactory, eventMediator, serverId);
		}
		#endregion Specialized Create Methods

		#region Primary Create Method
		/// <summary>
		/// Creates a PlugInContext.
		/// </summary>
		/// <param name="portInfo">Gets/Sets an instance of type <see cref="IPortInfo"/> to used with a context menu. 
		/// Can be null.</param>
		/// <param name="serverConnectionInfo">Gets/Sets an instance of <see cref="IServerConnectionInfo"/> that contains 
		/// connection information to the EnterpriseServer.</param>
		/// <param name="viewState">Gets/Sets <see cref="IViewState"/> that contains information to view properties.</param>
		/// <param name="commonEditorDialogFactory">Editor launching</param>
		/// <param name="eventMediator">The event mediator we will generate dataflow changed events on<see cref="EventMediator"/></param>
		/// <param name="serverId">Id of the server</param>
		/// <returns>PlugInContext with the information base</returns>
		public static IPlugInContext Create(IPortInfo portInfo, IServerConnectionInfo serverConnectionInfo, IViewState viewState, CommonEditorDialogFactory commonEditorDialogFactory, IEventMediator eventMediator, string serverId)
		{
			// Only these two are required; portInfo, the dialog factory, the mediator and serverId
			// may be null.
			if (serverConnectionInfo == null)
			{
				throw new ArgumentNullException("serverConnectionInfo");
			}
			if (viewState == null)
			{
				throw new ArgumentNullException("viewState");
			}
			// Type conversion options are always bound to the active dataflow at creation time,
			// not to the stage passed in.
			DataflowTypeConversionOptionsImpl dataflowTypeConversionOptions = new DataflowTypeConversionOptionsImpl(ActiveDataflow.Instance);
			PlugInInterfaceFactory plugInInterfaceFactory = new PlugInInterfaceFactory(portInfo, serverConnectionInfo, viewState, commonEditorDialogFactory, dataflowTypeConversionOptions);
			return new PlugInContextImpl(eventMediator, plugInInterfaceFactory, serverId);
		}
		#endregion Primary Create Method
		#endregion Static Methods
	}
}
