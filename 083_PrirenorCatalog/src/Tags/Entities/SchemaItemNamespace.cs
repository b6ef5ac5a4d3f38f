/*
 * Pairs a namespace prefix with its URI in two public fields set by the constructor.
 */
namespace Prirenor.Catalog.Tags.Entities
{
    public class SchemaItemNamespace
    {
        public string Prefix;
        public string Uri;

        public SchemaItemNamespace(string prefix, string uri)
        {
            Prefix = prefix;
            Uri = uri;
        }

    }
}
