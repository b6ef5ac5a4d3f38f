/*
 * Turns a JSON list of field paths into an XML Schema string. Process takes from each entry a
 * dotted path and its metadata type, and merges that path into one XsdClassTree. The pointer
 * passed by reference holds the tree's root between entries. GenerateSchemaFromXsdClassTree then
 * walks the tree: array nodes become unbounded elements, childless nodes become optional typed
 * elements, and other nodes become complex elements with a sequence.
 */
namespace PrireNor.MappingComponent.Services
{
    using Prirenor.BusinessEntities.Mapping;
    using Prirenor.Injection.Attributes;
    using PrireNor.MappingComponent.Model;
    using global::PrireNor.MappingComponent.Model;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Linq;
    using System.Text;
    using System.Xml;

    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    internal class XPathsJsonToXSDService : IXPathsJsonToXSDService
    {
        public string Process(string xpathsJson)
        {
            XmlDocument resultMapping = new XmlDocument();
            JObject xpathsObject = JObject.Parse(xpathsJson);

            XsdClassTree pointer = null;
            foreach (JObject xpathJObjet in xpathsObject["xpaths"] as JArray)
            {
                XPathData xpathData = new XPathData();
                // A literalxpath takes precedence; otherwise the path is read from
                // xpath.baxpath.xpath.
                if (xpathJObjet["literalxpath"] != null)
                {
                    xpathData.XPath = xpathJObjet["literalxpath"].ToString();
                }
                else
                {
                    xpathData.XPath = xpathJObjet["xpath"]["baxpath"]["xpath"].ToString();
                }

                xpathData.Type = xpathJObjet["metadata"]["type"].ToString();
                BuilXsdClassTree(xpathData, ref pointer);
            }

            return GenerateSchemaFromXsdClassTree(pointer);
        }

        private string GenerateSchemaFromXsdClassTree(XsdClassTree tree)
        {
            // The tree's root becomes the schema's single top-level element, wrapping everything
            // BuildSchema emits.
            StringBuilder xmlSchema = new StringBuilder(@"<?xml version=""1.0"" encoding=""utf-8""?><xs:schema xmlns:xs=""http://www.w3.org/2001/XMLSchema"" attributeFormDefault=""qualified"" elementFormDefault=""qualified"">");
            xmlSchema.Append(CreateXsdComplexElementBegin(tree.Name));
            BuildSchema(xmlSchema, tree);
            xmlSchema.Append(CreateXsdElementEnd());

            xmlSchema.Append(@"</xs:schema>");
            return xmlSchema.ToString();
        }

        /// <summary>
        /// A complexType with a sequence is written only for nodes that have children. An array
        /// node with no children therefore gets an unbounded element with empty content.
        /// </summary>
        private void BuildSchema(StringBuilder sbSchema, XsdClassTree tree)
        {
            if (tree.HasChildNodes)
            {
                sbSchema.Append("<xs:complexType>");
                sbSchema.Append("<xs:sequence>");
                foreach (XsdClassTree nodeTree in tree.ChildNodes)
                {
                    if (nodeTree.IsArray)
                    {
                        sbSchema.Append(CreateXsdComplexUnboundedElementBegin(nodeTree.Name));
                    }
                    else 
                    { 
                        if (!nodeTree.HasChildNodes)
                        {
                            // The type is written after the "xs:" prefix, so metadata types must
                            // be XSD built-in names such as string or int. The continue skips the
                            // closing tag, because this element is self-closed.
                            sbSchema.Append(CreateXsdPrimitiveElementBegin(nodeTree.Name, nodeTree.XsdType));
                            continue;
                        }

                        sbSchema.Append(CreateXsdComplexElementBegin(nodeTree.Name));
                    }

                    BuildSchema(sbSchema, nodeTree);
                    sbSchema.Append(CreateXsdElementEnd());
                }

                sbSchema.Append("</xs:sequence>");
                sbSchema.Append("</xs:complexType>");
            }
        }

        private string CreateXsdComplexElementBegin(string name)
        {
            return string.Format(@"<xs:element name=""{0}"">", name);
        }

        private string CreateXsdComplexUnboundedElementBegin(string name)
        {
            return string.Format(@"<xs:element name=""{0}"" minOccurs=""0"" maxOccurs=""unbounded"">", name);
        }

        private string CreateXsdPrimitiveElementBegin(string name, string type)
        {
            return string.Format(@"<xs:element name=""{0}"" type=""xs:{1}"" minOccurs=""0"" maxOccurs=""1"" />", name, type);
        }

        private string CreateXsdElementEnd()
        {
            return string.Format(@"</xs:element>");
        }

        /// <summary>
        /// Example: "Order.Id" (int) creates root Order with child Id typed int. "Order.Lines.Qty"
        /// (int) then starts at that root and creates Lines under Order and Qty under Lines. Only
        /// Qty, the last segment, is typed. The first segment of later paths is never compared with
        /// the root's name; they always start at the existing root.
        /// </summary>
        private void BuilXsdClassTree(XPathData xpathData, ref XsdClassTree pointer)
        {
            XsdClassTree root = pointer;

            string[] xpathNodes = xpathData.XPath.Split('.');
            for (int i = 0; i < xpathNodes.Length; i++)
            {
                XsdClassTree node = new XsdClassTree(xpathNodes[i]);

                if (i == 0)
                {
                    if (pointer == null)
                    {
                        root = node;
                        pointer = node;
                    }
                }
                else
                {
                    // An existing child with the same segment name is reused, so paths sharing a
                    // prefix merge into one branch instead of duplicating it.
                    XsdClassTree existNode = pointer.GetChild(xpathNodes[i]) as XsdClassTree;
                    if (existNode == null)
                    {
                        existNode = node;
                        pointer.Add(existNode);
                    }

                    pointer = existNode;
                }


                // The type is set on the node held in the tree, so when the last segment already
                // exists the existing node receives the type.
                if (i == xpathNodes.Length - 1)
                    pointer.XsdType = xpathData.Type;
            }

            // Resetting to the root makes the next path start at the top. Without this, the next
            // path would nest under this path's last node.
            pointer = root;
        }
    }
}
