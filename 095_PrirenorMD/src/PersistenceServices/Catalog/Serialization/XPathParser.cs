/*
 * Rewrites xpath values inside XML content so that references to global entities are kept as
 * pointers. For every schema tag of type XPath, Serialize reads each selected node's xpath and its
 * context, either GUID-based GuidContext or integer-based Context, lets the global xpath parser
 * turn it into pointer form, writes that text into the node and records each pointer as a
 * Reference on the catalog object. Deserialize uses obj.References to restore the xpath and wraps
 * it in a new XPathValue element. Both return the changed document through the ref content string.
 */
namespace Prirenor.MD.PersistenceServices.Catalog.Serialization
{
    using XpathContext = Prirenor.MD.Persistence.XpathContext;
    using XPathContext = Prirenor.MD.Persistence.XPathContext;
    using System.IO;
    using System.Xml;

    using Prirenor.Catalog;
    using Prirenor.Catalog.Serialization.Interfaces;
    using Prirenor.Catalog.Tags.Entities;
    using Prirenor.MD.Catalog;
    using Prirenor.MD.Persistence;

    /// <summary>
    /// XPath parser to extract global pointers from Xpath
    /// </summary>
    internal class XPathParser : ParserBase, IParser
    {
        /// <summary>
        /// The global xpath parser
        /// </summary>
        private IGlobalXPathParser _globalXPathParser;

        /// <summary>
        /// Initializes a new instance of the <see cref="XPathParser"/> class.
        /// </summary>
        /// <param name="schema">The schema.</param>
        public XPathParser(Schema schema, IGlobalXPathParser globalXPathParser)
            : base(schema)
        {
            // The schema goes to the base constructor; the global parser does the pointer
            // conversion in both directions.
            this._globalXPathParser = globalXPathParser;
        }

        /// <summary>
        /// Deserializes the specified content.
        /// </summary>
        /// <param name="content">The content.</param>
        public void Deserialize(CatalogObject obj, ref string content)
        {
            XmlDocument document = new XmlDocument();
            // Content must be well-formed XML, or LoadXml throws XmlException.
            document.LoadXml(content);

            foreach (var tag in this.Tags)
            {
                //// Validates tag type
                if (tag.Type == TagType.XPath)
                {
                    foreach (XmlNode node in document.SelectNodes(tag.Source, this.GetNamespaces(document)))
                    {
                        // Nodes with empty text are left as they are and get no XPathValue child.
                        if (!string.IsNullOrEmpty(node.InnerText))
                        {
                            var re = this._globalXPathParser.Deserialize(node.InnerText, obj.References);

                            // Created with an empty namespace URI, so XPathValue is in no
                            // namespace even inside a namespaced document. Clearing InnerXml first
                            // leaves this element as the node's only child.
                            XmlNode xpath = document.CreateNode(XmlNodeType.Element, "XPathValue", string.Empty);
                            xpath.InnerText = re;
                            node.InnerXml = string.Empty;
                            node.AppendChild(xpath);
                        }
                    }
                }
            }

            // Saving the whole document back into the ref string is how the change reaches the
            // caller.
            using (StringWriter sw = new StringWriter())
            {
                document.Save(sw);
                content = sw.ToString();
            }
        }


        /// <summary>
        /// Serializes the specified content.
        /// </summary>
        /// <param name="content">The content.</param>
        public void Serialize(CatalogObject obj, ref string content)
        {
            string xpathValue;
            XmlDocument document = new XmlDocument();
            document.LoadXml(content);

            foreach (var tag in this.Tags)
            {
                //// Validates tag type
                if (tag.Type == TagType.XPath)
                {
                    foreach (XmlNode node in document.SelectNodes(tag.Source, this.GetNamespaces(document)))
                    {
                        string value = null;

                        // Both branches below replace this empty list with the global parser's
                        // result.
                        System.Collections.Generic.List<XPathPointer> list = new System.Collections.Generic.List<XPathPointer>();
                        //Resolve context and xpath
                        if(node.SelectSingleNode("GuidContext") != null)
                        {
                            // GuidContext takes priority: when that child exists, the integer
                            // Context child is not read.
                            var context = this.ResolveGuid(node, out xpathValue);
                            list = this._globalXPathParser.Serialize(obj.Id, xpathValue, context, out value);
                        }
                        else
                        {
                            var context = this.Resolve(node, out xpathValue);
                            list = this._globalXPathParser.Serialize(obj.Id, xpathValue, context, out value);
                        }                      

                        // Setting InnerText replaces all children, including Context, GuidContext
                        // and XPathValue, with the rewritten xpath; Deserialize later rebuilds
                        // only an XPathValue element from that text.
                        node.InnerText = value;

                        //It adds pointers to CatalogObject.References
                        foreach(var pointer in list)
                        {
                            // Each pointer is owned by obj.Id and links to its referenced entity;
                            // these are the References Deserialize passes back to the global
                            // parser.
                            var re = new Prirenor.Catalog.Entities.Reference(pointer.Pointer, obj.Id, pointer.Referenced);
                            obj.References.Add(re);
                        }
                    }
                }
            }

            using (StringWriter sw = new StringWriter())
            {
                document.Save(sw);
                content = sw.ToString();
            }
        }

        /// <summary>
        /// Resolve the context of the Xpath. It resolves the context of the xpath
        /// </summary>
        /// <param name="nodeXPath">node xpath.</param>
        /// <param name="xpathValue">output xpath.</param>
        /// <returns>The context of node.</returns>
        private Prirenor.MD.Persistence.XPathContext Resolve(XmlNode nodeXPath, out string xpathValue)
        {
            // Without a Context child the context keeps its default values.
            XPathContext context = new XPathContext();

            XmlNode xmlNode = nodeXPath.SelectSingleNode("Context");
            if (xmlNode != null)
            {
                // Once Context exists, all three children must be present and hold Int32 text, or
                // reading them throws.
                context.IdContextEntity = System.Convert.ToInt32(xmlNode.SelectSingleNode("IdContextEntity").InnerXml);
                context.IdGlobalContext = System.Convert.ToInt32(xmlNode.SelectSingleNode("IdGlobalContext").InnerXml);
                context.IdScopeDef = System.Convert.ToInt32(xmlNode.SelectSingleNode("IdScopeDef").InnerXml);
            }

            // A missing XPathValue child gives an empty xpath rather than an error.
            xpathValue = string.Empty;
            XmlNode xpath = nodeXPath.SelectSingleNode("XPathValue");
            if(xpath != null)
            {
                xpathValue = xpath.InnerText;
            }
            

            return context;
        }

        /// <summary>
        /// Resolves the guid.
        /// </summary>
        /// <param name="nodeXPath">The node xpath.</param>
        /// <param name="xpathValue">The xpath value.</param>
        /// <returns></returns>
        private Prirenor.MD.Persistence.XpathContext ResolveGuid(XmlNode nodeXPath, out string xpathValue)
        {
            // XpathContext here is the GUID-based type, separate from the integer-based
            // XPathContext used by Resolve despite the near-identical name.
            var context = new XpathContext();

            XmlNode xmlNode = nodeXPath.SelectSingleNode("GuidContext");
            if (xmlNode != null)
            {
                // Each GUID child is optional: a missing or empty one leaves that property at its
                // default, while non-GUID text makes Guid.Parse throw FormatException.
                if (xmlNode.SelectSingleNode("ContextEntity") != null && !string.IsNullOrEmpty(xmlNode.SelectSingleNode("ContextEntity").InnerXml))
                {
                    context.ContextEntity = System.Guid.Parse(xmlNode.SelectSingleNode("ContextEntity").InnerXml);
                }
                if (xmlNode.SelectSingleNode("GlobalContext") != null && !string.IsNullOrEmpty(xmlNode.SelectSingleNode("GlobalContext").InnerXml))
                {
                    context.GlobalContext = System.Guid.Parse(xmlNode.SelectSingleNode("GlobalContext").InnerXml);
                }
                if (xmlNode.SelectSingleNode("ScopeDefinition") != null && !string.IsNullOrEmpty(xmlNode.SelectSingleNode("ScopeDefinition").InnerXml))
                {
                    context.ScopeDefinition = System.Guid.Parse(xmlNode.SelectSingleNode("ScopeDefinition").InnerXml);
                }
            }

            // Same fallback as Resolve: without XPathValue the xpath is empty.
            xpathValue = string.Empty;
            XmlNode xpath = nodeXPath.SelectSingleNode("XPathValue");
            if (xpath != null)
            {
                xpathValue = xpath.InnerText;
            }


            return context;
        }
    }
}
