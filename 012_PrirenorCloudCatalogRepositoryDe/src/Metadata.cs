/*
 * Immutable holder for the metadata text, stored exactly as it is passed in.
 */
namespace Prirenor.Cloud.Catalog.RepositoryDefinition
{
    public class Metadata
    {
        public Metadata(string metadataContent)
        {
            this.Content = metadataContent;
        }

        public string Content { get; }
    }
}
