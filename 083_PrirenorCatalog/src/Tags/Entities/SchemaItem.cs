/*
 * Holds one schema text with an optional target namespace and a list of namespace prefixes. The
 * Namespaces getter creates an empty list on first access, and its setter is private, so callers
 * add to the list rather than replace it. The three-argument constructor copies the given
 * namespaces into that list, and a null list there makes AddRange throw ArgumentNullException.
 */
using System.Collections.Generic;

namespace Prirenor.Catalog.Tags.Entities
{
    public class SchemaItem
    {
        private List<SchemaItemNamespace> _namespaces;

        public string TargetNamespace { get; set; }

        public string Content { get; set; }

        public List<SchemaItemNamespace> Namespaces
        {
            get
            {
                if (_namespaces == null)
                {
                    _namespaces = new List<SchemaItemNamespace>();
                }
                return _namespaces;
            }
            private set
            {
                _namespaces = value;
            }
        }

        public SchemaItem(string content)
        {
            Content = content;
        }

        public SchemaItem(string content, string targetNamespace)
        {
            Content = content;
            TargetNamespace = targetNamespace;
        }

        public SchemaItem(string content, string targetNamespace, List<SchemaItemNamespace> namespaces) : this(content)
        {
            Content = content;
            TargetNamespace = targetNamespace;
            Namespaces.AddRange(namespaces);
        }
    }
}
