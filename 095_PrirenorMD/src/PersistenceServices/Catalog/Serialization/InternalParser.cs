/*
 * Moves the catalog object's own fields between the CatalogObject and its XML content. Deserialize
 * appends Id, ParentId, HasOverride, Name and DeployOnParent elements under the root element,
 * skipping ParentId and HasOverride when they have no value. Serialize registers five tags with
 * the same names and removes the node each one selects. Those fields therefore live on the
 * CatalogObject and not in the stored content.
 */
namespace Prirenor.MD.PersistenceServices.Catalog.Serialization
{
    using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using System;
using System.IO;
using System.Xml;

/// <summary>
/// This class deserializes and serializes the internal metadata
/// </summary>
internal class InternalParser : ParserBase, IParser
{
    public InternalParser(Schema schema) : base(schema) { }

    public void Deserialize(CatalogObject obj, ref string content)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(content);
        // These elements are created with an empty namespace URI, so they are unqualified even
        // when the root element has a namespace.
        XmlNode node = doc.CreateNode(XmlNodeType.Element, "Id", string.Empty);
        node.InnerXml = obj.Id.ToString();
        doc.DocumentElement.AppendChild(node);

        if (obj.ParentId.HasValue)
        {
            node = doc.CreateNode(XmlNodeType.Element, "ParentId", string.Empty);
            node.InnerXml = obj.ParentId.ToString();
            doc.DocumentElement.AppendChild(node);
        }

        if (obj.HasOverride.HasValue)
        {
            node = doc.CreateNode(XmlNodeType.Element, "HasOverride", string.Empty);
            // Booleans are stored as numbers: true becomes "1" and false becomes "0".
            node.InnerXml = Convert.ToInt32(obj.HasOverride.Value).ToString();
            doc.DocumentElement.AppendChild(node);
        }

        node = doc.CreateNode(XmlNodeType.Element, "Name", string.Empty);
        // Setting InnerText stores the name as literal text, so '<' or '&' are escaped.
        node.InnerText = obj.Name;
        doc.DocumentElement.AppendChild(node);

        node = doc.CreateNode(XmlNodeType.Element, "DeployOnParent", string.Empty);
        node.InnerXml = Convert.ToInt32(obj.DeployOnParent).ToString();
        doc.DocumentElement.AppendChild(node);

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

        // XMLDefaultSerializer.GetParsers adds no schema tags to this parser, so these five tags
        // are the ones the removal loop below walks.
        Tags.Add(
            new TagReference(
                new Guid("840FFFBD-509A-43EA-B160-4051D89787CF"),
                "Id",
                "Id"));

        Tags.Add(
            new TagReference(
                new Guid("EE5DDDB9-7B17-4A32-9CA1-020595083951"),
                "ParentId",
                "ParentId"));

        Tags.Add(
            new TagReference(
                new Guid("1F518270-AAC0-4748-961B-3E523161FF70"),
                "Name",
                "Name"));

        Tags.Add(
            new TagReference(
                new Guid("6829C751-5520-4C04-AEE6-54BCF2A7BC90"),
                "HasOverride",
                "HasOverride"));

        Tags.Add(
            new TagReference(
                new Guid("A695A464-7FD9-4C5E-9FEF-9D6E0C53615C"),
                "DeployOnParent",
                "DeployOnParent"));

        foreach (var tag in Tags)
        {
            // Each Source is evaluated relative to the last top-level node of the document. Only
            // the first match is removed, and an element that is not present is skipped.
            XmlNode node = doc.LastChild.SelectSingleNode(tag.Source, GetNamespaces(doc));
            if (node != null)
            {
                node.ParentNode.RemoveChild(node);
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
