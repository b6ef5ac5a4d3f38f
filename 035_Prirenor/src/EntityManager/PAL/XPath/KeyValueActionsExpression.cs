/*
 * Reads one value from the key-value table that the scope exposes at @KeyValue.All. The key is
 * built from the custom XPath and the optional context.
 */
using System;
using System.Collections;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
    public class KeyValueActionsExpression : AbstractXPathExpression
    {
        private readonly IScopeable _scope;
        private readonly string _customXpath;
        private readonly string _xpathContext;

        public KeyValueActionsExpression(object scope, string xpathContext, string customXpath)
        {
            _customXpath = customXpath;
            _scope = scope as IScopeable;
            _xpathContext = xpathContext;
        }

        public override object eval()
        {
            var listKeys = _scope.getXPath("@KeyValue.All") as Hashtable;
            if(listKeys != null && listKeys.Count > 0)
            {
                // With customXpath "@KeyValue.Color" and context "en", the key is "Color_en";
                // without a context it is "Color". Every occurrence of "@KeyValue." is removed,
                // not just a leading one.
                var keyString = string.IsNullOrEmpty(_xpathContext) ? _customXpath : string.Format("{0}_{1}", _customXpath, _xpathContext);
                keyString = keyString.Replace("@KeyValue.", "");

                // A missing key, a null entry, or an empty or absent table all give null.
                if (listKeys.ContainsKey(keyString) && listKeys[keyString] != null)
                {
                    return listKeys[keyString].ToString();
                }
            }

            return null;
        }
    }
}
