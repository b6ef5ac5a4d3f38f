using Prirenor.Catalog.Tags.Entities;
using System.Collections.Generic;
using System.Xml;

namespace Prirenor.MD.PersistenceServices.Catalog.Serialization
{
    /// <summary>
    /// Shared base for the parsers: each holds the tags it handles and resolves XPath prefixes
    /// through the schema's namespaces.
    /// </summary>
    internal abstract class ParserBase
    {
        List<TagDefinition> _tags;
        Schema _schema;

        /// <summary>
        /// Initialize a new instance of the <see cref="ParserBase"/> class
        /// </summary>
        /// <param name="schema">The schema used for this instance of the <see cref="ParserBase"/> class</param>
        public ParserBase(Schema schema)
        {
            _schema = schema;
        }

        /// <summary>
        /// Gets the list of tags
        /// </summary>
        public List<TagDefinition> Tags
        {
            get
            {
                // The list is created on first access, so callers can add tags without checking
                // for null.
                if (_tags == null)
                    _tags = new List<TagDefinition>();

                return _tags;
            }
        }

        /// <summary>
        /// Method used to construct the XmlNamespaceManager
        /// </summary>
        /// <param name="doc">The XmlDocument used to get the nametable</param>
        /// <returns></returns>
        protected XmlNamespaceManager GetNamespaces(XmlDocument doc)
        {
            // A new manager is built on each call; if two schema items declare the same prefix,
            // the one read later takes effect.
            XmlNamespaceManager manager = new XmlNamespaceManager(doc.NameTable);
            foreach (SchemaItem item in _schema.Items)
            {
                foreach (SchemaItemNamespace ns in item.Namespaces)
                {
                    manager.AddNamespace(ns.Prefix, ns.Uri);
                }
            }

            return manager;
        }
    }
}
