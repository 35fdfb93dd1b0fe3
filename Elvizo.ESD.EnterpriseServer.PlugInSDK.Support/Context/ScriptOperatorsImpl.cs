/*
 * Loads the expression operators offered to script editors from an XML file embedded in the
 * assembly. The file is chosen by the two-letter UI culture prefix, with English as the fallback.
 * The first read of GroovyScriptOperators calls LoadOperators, which reads the stream from
 * GetXMLResource and turns each operator element into an ExpressionOperatorImpl with value types
 * from GetValueTypes. The operators are kept by key in a static dictionary.
 * CreateExpressionControl hands out expression editor controls separately.
 */
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Resource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Reflection;
using System.Threading;
using System.Linq.Expressions;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Adapters;
using System.IO;
using System.Drawing;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="IScriptOperators"/> interface.
    /// </summary>
    public class ScriptOperatorsImpl : IScriptOperators
    {

        #region Members
        /// <summary>
        /// This field is static, so it is loaded once per application domain with the UI culture
        /// that is current at that first load, and every instance returns the same dictionary
        /// afterward.
        /// </summary>
        private static Dictionary<string, IExpressionOperator> scriptOperators;

        public string CurrentUICultureName
        {
            get
            {
                // Takes the first two characters of the culture name, e.g. "de-DE" gives "de", to
                // pick the localized operator resource. The invariant culture's empty name stays
                // empty, so the English resource is used.
                string name = Thread.CurrentThread.CurrentUICulture.Name;
                return name.Length < 2 ? name : name.Substring(0, 2);
            }
        }
        #endregion

        #region Methods

        private void LoadOperators()
        {
            scriptOperators = new Dictionary<string, IExpressionOperator>();

            XDocument operatorDocument;
            using (XmlTextReader reader = new XmlTextReader(GetXMLResource()))
            {
                operatorDocument = XDocument.Load(reader);
            }
            // Every operator element must have key, label, script, method, displayString,
            // fieldScript and fieldMethod children and imageKey, hasValue and numericStringsOnly
            // attributes, or reading Value throws. hasValue and numericStringsOnly must parse as
            // "true" or "false" in any case, and ToDictionary throws on a duplicate key.
            IDictionaryEnumerator operatorEnumerator = (from operatorElement in operatorDocument.Descendants("operator")
                                                        select new ExpressionOperatorImpl
                                                        {
                                                            // The image is looked up under the same imageKey and
                                                            // is null when no resource has that name or the
                                                            // resource is not an Image.
                                                            Key = operatorElement.Element("key").Value,
                                                            Label = operatorElement.Element("label").Value,
                                                            ImageKey = operatorElement.Attribute("imageKey").Value,
                                                            Image = Resource.Resource.ResourceManager.GetObject(operatorElement.Attribute("imageKey").Value) as Image,
                                                            HasValue = Convert.ToBoolean(operatorElement.Attribute("hasValue").Value),
                                                            ValueTypes = GetValueTypes(operatorElement),
                                                            NumericStringsOnly = Convert.ToBoolean(operatorElement.Attribute("numericStringsOnly").Value),
                                                            Script = operatorElement.Element("script").Value,
                                                            Method = operatorElement.Element("method").Value,
                                                            DisplayString = operatorElement.Element("displayString").Value,
                                                            FieldScript = operatorElement.Element("fieldScript").Value,
                                                            FieldMethod = operatorElement.Element("fieldMethod").Value
                                                        }).ToDictionary(p => p.Key).GetEnumerator();
            while (operatorEnumerator.MoveNext())
            {
                // Entries are copied one by one into the static dictionary under the same key.
                IExpressionOperator scriptOperator = operatorEnumerator.Value as IExpressionOperator;
                if (scriptOperator != null)
                {
                    scriptOperators.Add(scriptOperator.Key, scriptOperator);
                }
            }
        }

        private List<string> GetValueTypes(XElement routerOperator)
        {
            List<string> typeList = new List<string>();

            // Descendants finds type elements at any depth below the operator, in document order,
            // so the list keeps the file's order and is empty when there are none.
            IEnumerable<XElement> types = from type in routerOperator.Descendants("type")
                                          select type;
            if (types != null)
            {
                foreach (var type in types)
                {
                    typeList.Add(type.Value);
                }
            }
            return typeList;
        }

        private Stream GetXMLResource()
        {
            // With a "de" culture this asks for the resource ending in "Operators_de.xml".
            string resource = "Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Operators_" + CurrentUICultureName + ".xml";
            Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource);
            // A missing localized file falls back to the English one, so the English file must be
            // embedded, or the XmlTextReader receives a null stream.
            if (resourceStream == null)
            {
                resource = "Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Operators_en.xml";
                return Assembly.GetExecutingAssembly().GetManifestResourceStream(resource);
            }
            return resourceStream;
        }
        #endregion

        #region IScriptOperators Members

        /// <summary>
        /// Gets the Groovy script operators
        /// </summary>
        public Dictionary<string, IExpressionOperator> GroovyScriptOperators
        {
            get
            {
                if (scriptOperators == null)
                {
                    LoadOperators();
                }
                return scriptOperators;
            }
        }
        /// <summary>
        /// Creates an Expression Control
        /// </summary>
        public IExpressionControl CreateExpressionControl()
        {
            // A new control is created on every call, and nothing is cached.
            return new Elvizo.ESD.Controls.ExpressionEditor.ExpressionControl();
        }


        #endregion
    }
}
