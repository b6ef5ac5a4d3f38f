/*
 * Pairs an XPath expression with the data type expected at it. An instance converts implicitly to
 * its XPath string, and a null instance converts to null instead of throwing, so it can be passed
 * wherever a plain XPath string is wanted.
 */
using System;
using PrireNor.Defs.Validations;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Trace;
using Prirenor.DA.Defs;

namespace PrireNor.Render.JQuery.Model.Controls
{
    [Serializable]
    public class XPathPropertyValue
    {
        private static RenderTrace _log = new RenderTrace(typeof(XPathPropertyValue));

        public XPathPropertyValue()
        {
        }

        public EDataType DataType { get; set; }

        public string XPath { get; set; }

        public static implicit operator string(XPathPropertyValue v)
        {
            return v?.XPath;
        }

        public override string ToString()
        {
            return XPath;
        }
        }
}
