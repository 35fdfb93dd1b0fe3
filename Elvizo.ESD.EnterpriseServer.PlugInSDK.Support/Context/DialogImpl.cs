/*
 * Implements the plug-in dialog interface around an editor dialog factory. The constructor takes
 * the factory once and keeps it in a private field for the object's lifetime.
 */
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="IDialog"/> interface.
    /// </summary>
    public class DialogImpl : IDialog
    {
        // member variables
        private CommonEditorDialogFactory commonEditorDialogFactory;

        public DialogImpl(CommonEditorDialogFactory commonEditorDialogFactory)
        {
            this.commonEditorDialogFactory = commonEditorDialogFactory;
        }
    }
}
