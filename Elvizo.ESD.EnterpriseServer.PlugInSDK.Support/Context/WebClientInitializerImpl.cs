using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL;
using System;
using System.Net;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="IWebClientInitializer"/> interface.
    /// </summary>
    public class WebClientInitializerImpl : IWebClientInitializer
    {

        #region IWebClientInitializer Members

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="webClient"></param>
        /// <param name="path"></param>
        [Obsolete]
        public void Initialize(WebClient webClient, string path)
        {
            // Both Initialize overloads always throw NotSupportedException. Callers must use
            // CreateWebClient.
            throw new NotSupportedException("This method is no longer supported.  Use IWebClientInitializer.CreateWebClient() instead.");
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="webClient"></param>
        [Obsolete]
        public void Initialize(WebClient webClient)
        {
            throw new NotSupportedException("This method is no longer supported.  Use IWebClientInitializer.CreateWebClient() instead.");
        }

        /// <summary>
        /// Creates a new <see cref="WebClient"/>.
        /// </summary>
        /// <returns>A new WebClient</returns>
        public WebClient CreateWebClient()
        {
            // A plain WebClient with no base address or credentials set.
            return new WebClient();
        }

        /// <summary>
        /// Creates a <see cref="WebClient"/> whose base address points to the Enterprise Server.
        /// </summary>
        /// <param name="path">Relative url to the Enterprise Server</param>
        /// <returns>A WebClient with the matching Enterprise Server url</returns>
        public WebClient CreateWebClient(string path)
        {
            // The base address comes from the shared connection, so relative requests resolve
            // against the Enterprise Server url for path.
            WebClient webClient = CreateWebClient();

            // Set the url
            webClient.BaseAddress = ServiceFacade.Instance.Connection.GetUrl(path);
            return webClient;
        }

        #endregion
    }
}
