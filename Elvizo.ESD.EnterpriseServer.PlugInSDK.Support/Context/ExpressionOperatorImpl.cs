/*
 * Holds one script operator as a plain set of settable properties with no logic: its identity and
 * display data, whether it takes a value and of what kinds, and separate script and method text
 * for values and for fields. Nothing is initialised, so the list of value types stays null until a
 * caller assigns one.
 */
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using System.Collections.Generic;
using System.Drawing;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context
{
    /// <summary>
    /// Implementation of the <see cref="IExpressionOperator"/> interface: one script operator.
    /// </summary>
    public class ExpressionOperatorImpl : IExpressionOperator
    {
        public string Key { get; set; }
        public string Label { get; set; }
        public string ImageKey { get; set; }
        public Image Image { get; set; }
        public bool HasValue { get; set; }
        public List<string> ValueTypes { get; set; }
        public bool NumericStringsOnly { get; set; }
        public string Script { get; set; }
        public string Method { get; set; }
        public string DisplayString { get; set; }
        public string FieldScript { get; set; }
        public string FieldMethod { get; set; }
    }
}
