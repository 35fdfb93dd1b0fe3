// Stand-in for the client application that hosts these libraries, which can't be had: its event
// mediator, editor dialogs, dataflow stages and models, managers, options-view builder, expression
// control and local file processor, holding what their caller gives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESDCommonUI;
using Spring.Objects.Factory;

namespace Elvizo.ESD.ApplicationShell.Events.Framework
{
    public interface IEventMediator { }

    public class EventMediator : IEventMediator { }
}

namespace Elvizo.ESDCommonUI
{
    public class CommonEditorDialogFactory { }
}

namespace Common.Applications.Analysis.Interfaces
{
    public interface IResourceBundle
    {
        string JobId { get; set; }
        string JobName { get; set; }
        string Source { get; set; }
        Hashtable LocationMap { get; set; }
        bool IsBaseline { get; set; }
        string Name { get; set; }
        string Type { get; set; }
    }
}

namespace ESDCommonUI.Utilities
{
    using Common.Applications.Analysis.Interfaces;

    public class ResourceBundleImpl : IResourceBundle
    {
        public string JobId { get; set; }
        public string JobName { get; set; }
        public string Source { get; set; }
        public Hashtable LocationMap { get; set; }
        public bool IsBaseline { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }
}

namespace Elvizo.ESD.ClientInterfaces
{
    public static class ServerStageDefaultsExtensions
    {
        /// <summary>The entry of the client's own server, or null.</summary>
        public static serverStageDefaults GetLocalServer(this serverStageDefaults[] defaults)
        {
            return defaults.FirstOrDefault(d => d.local);
        }
    }
}

namespace Elvizo.ESD.Dataflows
{
    public interface IDataflowStage { }

    public class ActiveDataflow
    {
        public static ActiveDataflow Instance { get; } = new ActiveDataflow();
    }
}

namespace Elvizo.ESD.Dataflows.Stages
{
    public class Stage : Elvizo.ESD.Dataflows.IDataflowStage
    {
        public string ServerId { get; set; }
        public StageMetadata StageMetadata { get; set; } = new StageMetadata();
    }

    public class StageMetadata
    {
        public StageInfo StageInfo { get; set; } = new StageInfo();
    }

    public class StageInfo
    {
        public StageDescriptor Descriptor { get; set; } = new StageDescriptor();
    }

    public class StageDescriptor
    {
        public serverStageDefaults[] serverStageDefaults;
    }
}

namespace Elvizo.ESD.Dataflows.Stages.Models
{
    public interface IStageModel
    {
        object DataflowNode { get; }
    }

    public interface IStageOptionsModel { }
}

namespace Elvizo.ESD.Dataflows.Stages.Views.Options
{
    public class DataflowNodeOptionsView
    {
        public DataflowNodeOptionsView(object view, string modelName, bool isPlugIn)
        {
            View = view;
            ModelName = modelName;
            IsPlugIn = isPlugIn;
        }

        public object View { get; }
        public string ModelName { get; }
        public bool IsPlugIn { get; }
        public IEventMediator EventMediator { get; set; }
        public ModelManager ModelManager { get; set; }
        public ViewManager ViewManager { get; set; }
    }
}

namespace Elvizo.ESD.Dataflows.TypeConversion
{
    public class DataflowTypeConversionOptionsImpl : IDataflowTypeConversionOptions
    {
        public DataflowTypeConversionOptionsImpl(Elvizo.ESD.Dataflows.ActiveDataflow dataflow)
        {
        }
    }

    public class SystemTypeConversionOptionsImpl : ISystemTypeConversionOptions { }

    public class NullDataflowTypeConversionOptions : IDataflowTypeConversionOptions { }
}

namespace Elvizo.ESD.Managers.Models
{
    /// <summary>Registers the models that the application context holds.</summary>
    public class ModelManager
    {
        private readonly IObjectFactory applicationContext;
        private readonly Dictionary<string, object> models = new Dictionary<string, object>();

        public ModelManager(IObjectFactory applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public string Add(string name)
        {
            models[name] = applicationContext.GetObject(name);
            return name;
        }

        public object Get(string name)
        {
            return models[name];
        }
    }
}

namespace Elvizo.ESD.Managers.Views
{
    public class ViewManager { }
}

namespace Elvizo.ESD.Options.OptionsView.Wrapper
{
    /// <summary>Hands each plug-in view it builds to WrapPlugInServiceOptionsControl when it is a stage options view.</summary>
    public abstract class PlugInViewBuilder
    {
        protected PlugInViewBuilder(CommonEditorDialogFactory commonEditorDialogFactory)
        {
            CommonEditorDialogFactory = commonEditorDialogFactory;
        }

        public object ApplicationContext { get; set; }
        public IEventMediator EventMediator { get; set; }
        public CommonEditorDialogFactory CommonEditorDialogFactory { get; }

        public object BuildPlugInView(object instance, string name)
        {
            return IsStageOptionView(name) ? WrapPlugInServiceOptionsControl(instance, name) : instance;
        }

        protected abstract bool IsStageOptionView(string name);

        protected abstract object WrapPlugInServiceOptionsControl(object instance, string name);
    }
}

namespace Elvizo.ESD.Controls.ExpressionEditor
{
    public class ExpressionControl : IExpressionControl { }
}

namespace Elvizo.ESD.Common.Applications.FileProcessor
{
    /// <summary>Hands the local file at path to the server under the guid that ends the endpoint.</summary>
    public class PreviewLocalFileProcessor
    {
        private readonly Uri endpoint;
        private readonly string path;

        public PreviewLocalFileProcessor(Uri endpoint, string path)
        {
            this.endpoint = endpoint;
            this.path = path;
        }

        public void Process()
        {
            Elvizo.ESD.SAL.Services.ServerFiles.HandedOver[endpoint.Segments.Last()] = File.ReadAllBytes(path);
        }
    }
}

namespace Spring.Objects.Factory
{
    /// <summary>Stand-in for Spring.NET's object factory, which is not served here.</summary>
    public interface IObjectFactory
    {
        /// <summary>
        /// Spring.NET's IObjectFactory declares more members than this single GetObject(string),
        /// such as ContainsObject and IsSingleton; code written against this stub can reach only
        /// GetObject.
        /// </summary>
        object GetObject(string name);
    }
}
