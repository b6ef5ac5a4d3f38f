/*
 * Replaces Guids at the XPath locations of Reference tags with pointer Guids when an object goes
 * into the catalog, and restores them when it comes back out. Serialize writes a new pointer into
 * each matched node. It then adds a Reference holding that pointer, the object id and the Guid the
 * node held before. Deserialize builds a dictionary of the object's References keyed by Pointer
 * and puts each Target back in place of its pointer.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Upgrade;
using System;
using System.Linq;
using System.IO;
using System.Xml;

namespace Prirenor.MD.PersistenceServices.Catalog.Serialization
{
    /// <summary>
    /// This class deserializes and serializes the metadata case of type Reference
    /// </summary>
    internal class ReferenceParser : ParserBase, IParser
    {
        public ReferenceParser(Schema schema) : base(schema) { }

        public void Deserialize(CatalogObject obj, ref string content)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(content);

            // ToDictionary throws ArgumentException if two References share a Pointer, so pointers
            // must be unique per object. After that, each node needs only one hash lookup.
            var referenceDictionary =  obj.References.ToDictionary(refe => refe.Pointer);

            foreach (var tag in Tags)
            {
                if (tag.Type ==  TagType.Reference)
                {
                    var nodes = doc.SelectNodes(tag.Source, GetNamespaces(doc));
                    foreach (XmlNode node in  nodes)
                    {
                        // A pointer with no matching Reference is logged as a warning and left in
                        // the node unchanged.
                        if (!referenceDictionary.Keys.Contains(new Guid(node.InnerXml)))
                    {
                        OutputMessagesManager.OutputMessagesManagerInstance.SetMessage(
                                string.Format("Missing pointer '{0}' for object with Id: '{1}' and type {2}. ", node.InnerXml,
                                                                obj.Id, obj.Type),
                                                                UpgraderLogLevel.Warning);
                    }
                    else
                    {
                        var reference = referenceDictionary[new Guid(node.InnerXml)];
                        node.InnerXml = string.Format("{0}", reference.Target);
                    }
                    }
                }
            }

            using (StringWriter sw = new StringWriter())
            {
                doc.Save(sw);
                content = sw.ToString();
            }
        }

        public void Serialize(CatalogObject obj, ref string content)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(content);
            foreach (var tag in Tags)
            {
                if (tag.Type == TagType.Reference)
                {
                    XmlNodeList nodes = doc.SelectNodes(tag.Source, GetNamespaces(doc));
                    foreach (XmlNode node in nodes)
                    {
                        Guid reference = Guid.NewGuid();
                        // node.InnerText must parse as a Guid; otherwise the Guid constructor
                        // throws FormatException and serialization stops.
                        Reference r = new Reference(reference, obj.Id, new Guid(node.InnerText));
                        // Replaces the node's contents with the reference id, leaving any
                        // sibling nodes under the same parent in place.
                        node.InnerXml = string.Format("{0}", reference);
                        // The Reference is added to the object passed in. XMLDefaultSerializer
                        // passes the new CatalogObject it is building.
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
