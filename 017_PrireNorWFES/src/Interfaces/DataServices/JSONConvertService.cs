/*
 * Converts between JSON text and XML documents with Json.NET's XML conversion, adding text
 * substitutions so that marker tokens in the JSON map to Json.NET's special names. JSONtoXML
 * rewrites the markers, builds the XmlDocument, optionally stamps an xmlns attribute on the root,
 * and rejects documents whose element names start with an encoded character of the form _x003N_.
 * XMLtoJSON first strips namespace declarations and prefixes from elements, attributes and
 * prefixed values through RemovePrefixNamespacesOnXml. It then serializes the result and turns
 * Json.NET's #text key back into {Value}. The service holds no state and is registered as a
 * singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;

namespace PrireNor.WFES.Interfaces.DataServices
{
    [DefaultInterfaceImplementation(typeof(IJSONConvertService), LifetimeScope = LifetimeScopeType.Singleton)]
    public class JSONConvertService : IJSONConvertService
    {
        public XmlDocument JSONtoXML(string json, string xmlNamespace)
        {
            var jsonDocument = new XmlDocument();

            // Null or empty input returns null, not an empty document.
            if (!string.IsNullOrEmpty(json))
            {
                // The replacements run on the whole JSON text, values included. {Value} becomes
                // Json.NET's #text key, so that member turns into the element's text content; this
                // is the reverse of the rename in XMLtoJSON.
                json = json.Replace("{Value}", "#text");
                json = json.Replace("{JsonArray}", "JsonArray");
                json = json.Replace("=Choice=", "Choice");
                jsonDocument = JsonConvert.DeserializeXmlNode(json);
                if (jsonDocument != null && jsonDocument.DocumentElement != null && !string.IsNullOrEmpty(xmlNamespace))
                {
                    // The namespace is added as a plain xmlns attribute on the root element, so it
                    // shows in OuterXml.
                    jsonDocument.DocumentElement.SetAttribute("xmlns", xmlNamespace);
                }

                return XmlIfValid(jsonDocument);
            }

            return null;
        }

        private XmlDocument XmlIfValid(XmlDocument document)
        {
            // Matches element names that begin with an escaped character from _x0030_ to _x0039_;
            // a single such name anywhere makes the whole result null.
            var xbadpattern = new Regex("<_x003[0-9]_");
            if (xbadpattern.IsMatch(document.OuterXml))
            {
                return null;
            }
            return document;
        }

        public string XMLtoJSON(string xml)
        {
            // Null or empty XML gives the text {} rather than null.
            if (!string.IsNullOrEmpty(xml))
            {
                var doc = RemovePrefixNamespacesOnXml(xml);
                // Removing a child while still enumerating the same node list would break the
                // enumeration, so the loop stops after the first declaration it removes.
                foreach (XmlNode node in doc.Cast<XmlNode>().Where(node => node.NodeType == XmlNodeType.XmlDeclaration))
                {
                    doc.RemoveChild(node);
                    break;
                }
                var json = JsonConvert.SerializeXmlNode(doc);
                return json.Replace("#text", "{Value}");
            }
            return "{}";
        }

        /// <summary>
        /// Convert an xml whith namespaces prefix to xml whithout namespaces prefix
        /// </summary>
        /// <param name="xml">Xml as string with atributes namespace prefixs</param>
        /// <returns>Xml document without namespaces prefixs</returns>
        private static XmlDocument RemovePrefixNamespacesOnXml(string xml)
        {
            XElement xmlDocumentWithoutNs = null;

            try
            {
                xmlDocumentWithoutNs = XElement.Parse(xml);
            }
            catch (XmlException ex)
            {
                // With the setting at 1, the parse error is rethrown wrapped, with the raw XML
                // appended to its message; otherwise the original XmlException is rethrown
                // unchanged.
                if (Prirenor.Settings.CSettingsFactory.Settings["ShowFailedXmlResponseOnRestServices"] == "1")
                {
                    throw new Exception(ex.Message + "\nresponse xml:\n" + xml, ex);
                }
                else
                {
                    throw;
                }
            }

            // Prefixes are collected before the declarations are removed. For xmlns:ns1 the local
            // name is ns1, and a default xmlns declaration contributes the name xmlns.
            List<string> namespacePrefixs = xmlDocumentWithoutNs.DescendantsAndSelf().Attributes().Where(a => a.IsNamespaceDeclaration).Select(a => a.Name.LocalName).ToList();
            xmlDocumentWithoutNs.DescendantsAndSelf().Attributes().Where(a => a.IsNamespaceDeclaration).Remove();

            foreach (var node in xmlDocumentWithoutNs.DescendantsAndSelf())
            {
                // The attribute list is copied because attributes are removed and re-added while
                // looping. Example: with ns1 declared, type="ns1:Order" becomes type="Order", and
                // a:code in any namespace becomes code. A re-added attribute moves to the end of
                // the element's attribute list, and XElement.Add throws if the element already has
                // an attribute with that local name.
                foreach (var attribute in node.Attributes().ToList())
                {
                    bool isNamespacePrefix = false;
                    var attValue = attribute.Value;
                    int posSemiColon = attValue.IndexOf(':');
                    if (posSemiColon != -1 && namespacePrefixs.Contains(attValue.Substring(0, posSemiColon)))
                    {
                        isNamespacePrefix = true;
                        attValue = attValue.Substring(posSemiColon + 1);
                    }

                    if (!string.IsNullOrEmpty(attribute.Name.NamespaceName) || isNamespacePrefix)
                    {
                        attribute.Remove();
                        var newatt = new XAttribute(attribute.Name.LocalName, attValue);
                        node.Add(newatt);
                    }
                }

                // Assigning a plain string drops the element's namespace, so <ns1:Item> is written
                // as <Item>.
                node.Name = node.Name.LocalName;

                // Text such as "ns1:Code" loses a declared prefix here too. Node.Value joins all
                // descendant text, so only elements without child elements are changed.
                if (!node.HasElements && !string.IsNullOrEmpty(node.Value))
                {
                    int semicolon = node.Value.IndexOf(':');
                    if (semicolon != -1 && namespacePrefixs.Contains(node.Value.Substring(0, semicolon)))
                    {
                        node.Value = node.Value.Substring(semicolon + 1);
                    }
                }
            }

            // Reloading the text into an XmlDocument gives the form that Json.NET's
            // SerializeXmlNode takes.
            var doc = new XmlDocument();
            doc.LoadXml(xmlDocumentWithoutNs.ToString());
            return doc;
        }
    }
}
