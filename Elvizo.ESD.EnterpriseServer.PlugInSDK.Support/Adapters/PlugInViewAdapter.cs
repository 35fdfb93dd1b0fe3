/*
 * Pairs a plug-in view with the editor dialog factory it receives at construction and keeps both
 * in private fields. It also carries an event mediator, which the caller assigns separately after
 * building the adapter.
 */
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Adapters
{
    /// <summary>
    /// Adapts a plug-in view to the client's options view.
    /// </summary>
    public class PlugInViewAdapter
    {
        // member variables
        private IPlugInView plugInView;
        private CommonEditorDialogFactory commonEditorDialogFactory;

        public PlugInViewAdapter(IPlugInView plugInView, CommonEditorDialogFactory commonEditorDialogFactory)
        {
            this.plugInView = plugInView;
            this.commonEditorDialogFactory = commonEditorDialogFactory;
        }

        public IEventMediator EventMediator { get; set; }
    }
}
