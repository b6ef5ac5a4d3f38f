/*
 * Reads the executing assembly's third manifest resource as text and wraps it unchanged in a
 * Metadata object. With fewer than three embedded resources, IndexOutOfRangeException escapes
 * GetMetadata.
 */
namespace Prirenor.Cloud.Catalog.RepositoryDefinition
{
    using System.IO;
    using System.Reflection;

    public class CatalogMetadata : ICatalogMetadata
    {
        public CatalogMetadata()
        {
        }

        private string GetResourceString()
        {
            string content;
            var assembly = Assembly.GetExecutingAssembly();
            if (assembly.GetManifestResourceNames().Length > 2)
            {
                // content first holds the resource name and is then overwritten with the stream's
                // text.
                content = assembly.GetManifestResourceNames()[2];
                using (var reader = new StreamReader(assembly.GetManifestResourceStream(content)))
                {
                    content = reader.ReadToEnd();
                }
            }
            else
            {
                throw new System.IndexOutOfRangeException("Error. Metadata file not found");
            }

            return content;
        }

        public Metadata GetMetadata()
        {
            return new Metadata(GetResourceString());
        }
    }
}
