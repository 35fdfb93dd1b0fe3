using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using System.Xml;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="IXmlTextReaderInitializer"/> interface.
    /// </summary>
    public class XmlTextReaderInitializerImpl : IXmlTextReaderInitializer
    {
        #region IXmlTextReaderInitializer Members

        /// <summary>
        /// Leaves the given <see cref="XmlTextReader"/> unchanged.
        /// </summary>
        /// <param name="reader">XmlTextReader to initialize.</param>
        public void Initialize(XmlTextReader reader)
        {
        }

        #endregion
    }
}
