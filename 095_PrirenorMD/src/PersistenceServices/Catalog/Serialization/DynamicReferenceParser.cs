/*
 * Swaps Guids at the XPath locations of dynamic-reference tags between target ids and per-object
 * pointer ids. Serialize creates a new pointer Guid for each matched node and writes it into the
 * node. It also records a Reference on the catalog object. Deserialize looks each pointer up in
 * the object's References and writes the matching Target back. Both methods rewrite the content
 * string passed by ref, and they process only tags whose Type is DynamicReference.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Upgrade;
using System;
using System.IO;
using System.Xml;

namespace Prirenor.MD.PersistenceServices.Catalog.Serialization
{
    /// <summary>
    /// This class deserializes and serializes the metadata case of type Reference
    /// </summary>
    internal class DynamicReferenceParser : ParserBase, IParser
    {
        public DynamicReferenceParser(Schema schema) : base(schema) { }

        public void Deserialize(CatalogObject obj, ref string content)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(content);
            foreach (var tagDefinition in Tags)
            {
                if (tagDefinition.Type == TagType.DynamicReference)
                {
                    XmlNodeList nodes = doc.SelectNodes(tagDefinition.Source, GetNamespaces(doc));
                    foreach (XmlNode node in nodes)
                    {
                        // Find returns the first Reference with that Pointer and scans the list
                        // again for every node. The node text must parse as a Guid, or the Guid
                        // constructor throws FormatException.
                        Reference reference = obj.References.Find(refe => refe.Pointer == new Guid(node.InnerXml));

                        if (reference == null)
                        {
                            // An unknown pointer only logs a warning. The node keeps its pointer
                            // value, and the loop goes on to the next node.
                            OutputMessagesManager.OutputMessagesManagerInstance.SetMessage(
                                    string.Format("Missing pointer '{0}' for object with Id: '{1}' and type {2}. ", node.InnerXml,
                                                                    obj.Id, obj.Type),
                                                                    UpgraderLogLevel.Warning);

                        }
                        else
                        {
                            node.InnerXml = string.Format("{0}", reference.Target);
                        }
                    }
                }
            }
            content = doc.InnerXml;
        }

        public void Serialize(CatalogObject obj, ref string content)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(content);
            foreach (var tagDefinition in Tags)
            {
                if (tagDefinition.Type == TagType.DynamicReference)
                {
                    XmlNodeList nodes = doc.SelectNodes(tagDefinition.Source, GetNamespaces(doc));
                    foreach (XmlNode node in nodes)
                    {
                        // Each matched node gets its own new pointer, so two nodes that name the
                        // same target produce two separate Reference entries.
                        Guid reference = Guid.NewGuid();
                        Reference r = new Reference(reference, obj.Id, new Guid(node.InnerText));
                        node.InnerXml = string.Format("{0}", reference);
                        obj.References.Add(r);
                        
                    }
                }
            }
            using (StringWriter sw = new StringWriter())
            {
                doc.Save(sw);
                content = sw.ToString();
            }

        }
    }
}
