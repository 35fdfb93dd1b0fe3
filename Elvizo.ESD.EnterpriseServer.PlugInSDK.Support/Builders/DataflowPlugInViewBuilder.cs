/*
 * Builds plug-in option views for dataflow stages. A view name is mapped to a model name, and the
 * ModelManager taken from the application context decides whether that model holds stage options.
 * Plug-in controls are wrapped in a PlugInViewAdapter placed inside a DataflowNodeOptionsView.
 */
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.Dataflows.Stages.Views.Options;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Adapters;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Options.OptionsView.Wrapper;
using Elvizo.ESDCommonUI;
using Spring.Objects.Factory;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Builders
{
    /// <summary>
    /// A builder that wraps PlugIn resources.
    /// </summary>
    public class DataflowPlugInViewBuilder : PlugInViewBuilder
    {
        private DataflowPlugInViewBuilder(CommonEditorDialogFactory commonEditorDialogFactory)
            : base(commonEditorDialogFactory)
        {
        }

        protected string ResolveModelName(string viewName)
        {
            // Keeps the text before the first hyphen and appends "-model", so "csv-view" becomes
            // "csv-model", and a name with no hyphen, such as "csv", also becomes "csv-model".
            return viewName.Split('-')[0] + "-model";
        }

        protected override bool IsStageOptionView(string name)
        {
            IObjectFactory factory = this.ApplicationContext as IObjectFactory;
            ModelManager modelManager = factory.GetObject("ModelManager") as ModelManager;
            if (modelManager != null)
            {
                // The lookup uses the name that Add returns, not the resolved name itself, and
                // only a model implementing IStageOptionsModel counts as a stage option view.
                string modelName = modelManager.Add(this.ResolveModelName(name));
                return modelManager.Get(modelName) is IStageOptionsModel;
            }
            // Without a ModelManager object in the context, no name is treated as a stage option
            // view.
            return false;
        }


        protected override object WrapPlugInServiceOptionsControl(object instance, string name)
        {
            // The adapter and the options view share this builder's EventMediator, and both
            // managers come from the same application context that IsStageOptionView uses.
            PlugInViewAdapter plugInInstance = new PlugInViewAdapter(instance as Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.IPlugInView, this.CommonEditorDialogFactory);
            plugInInstance.EventMediator = this.EventMediator;

            return new DataflowNodeOptionsView(plugInInstance, this.ResolveModelName(name), true)
            {
                EventMediator = this.EventMediator,
                ModelManager = (this.ApplicationContext as IObjectFactory).GetObject("ModelManager") as ModelManager,
                ViewManager = (this.ApplicationContext as IObjectFactory).GetObject("ViewManager") as ViewManager
            };
        }
    }
}
