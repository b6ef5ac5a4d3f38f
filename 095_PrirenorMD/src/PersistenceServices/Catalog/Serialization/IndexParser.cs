/*
 * Collects index values from the content into the catalog object's Tags list when serializing.
 * Deserializing leaves the content as it is.
 */
namespace Prirenor.MD.PersistenceServices.Catalog.Serialization
{
    using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Tags.Entities;
using System.IO;
using System.Xml;

/// <summary>
/// This class deserializes and serializes the metadata case of type Index
/// </summary>
internal class IndexParser : ParserBase, IParser
{
    public IndexParser(Schema schema) : base(schema) { }

    public void Deserialize(CatalogObject obj, ref string content)
    {
    }

    public void Serialize(CatalogObject obj, ref string content)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(content);
        foreach (var tag in Tags)
        {
            if (tag.Type == TagType.Index)
            {
                XmlNodeList nodes = doc.SelectNodes(tag.Source, GetNamespaces(doc));
                foreach (XmlNode node in nodes)
                {
                    // Each node matched by an Index tag adds one IndexValue to obj.Tags. It
                    // carries the object id, the tag's Id and Name, and the Value returned by
                    // Resolve. The XML itself is re-saved but not changed.
                    var values = tag.Resolve(node.InnerXml);
                    obj.Tags.Add(new IndexValue(obj.Id, tag.Id, tag.Name, values.Value));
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
