/*
 * Strips the XML nodes selected by ParentChild tags from the content when serializing.
 * Deserializing does nothing, so this parser does not put the removed nodes back.
 */
namespace Prirenor.MD.PersistenceServices.Catalog.Serialization
{
    using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using System.IO;
using System.Xml;

/// <summary>
/// This class deserializes and serializes the metadata case of type ParentChild
/// </summary>
internal class ParentChildParser : ParserBase, IParser
{
    public ParentChildParser(Schema schema) : base(schema) { }

    public void Deserialize(CatalogObject obj, ref string content)
    {
    }

    public void Serialize(CatalogObject obj, ref string content)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(content);
        foreach (var tag in Tags)
        {
            if (tag.Type == TagType.ParentChild)
            {
                XmlNodeList nodes = doc.SelectNodes(tag.Source, GetNamespaces(doc));
                foreach (XmlNode node in nodes)
                {
                    // Every match is removed from its parent, not only the first, so each tag's
                    // XPath drops all the nodes it selects.
                    node.ParentNode.RemoveChild(node);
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
