using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Assembly
{
    /// <summary>
    /// A class of a provider assembly; its ParentId is the Assembly. Only 035
    /// uses it.
    /// </summary>
    public class AssemblyClass : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.AssemblyClass; }
        }

        /// <summary>
        /// Full name of the class in its assembly, as it is loaded by reflection.
        /// </summary>
        public string FullName { get; set; }
    }
}
