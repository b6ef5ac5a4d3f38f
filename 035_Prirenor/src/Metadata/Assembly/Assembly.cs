using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Assembly
{
    /// <summary>
    /// A provider assembly kept in the catalog: its file name and binary, as CEntityAssemblyManager
    /// writes it next to the application and loads it. Only 035 uses it;
    /// kept here and not in 114, where the namespace Prirenor.Metadata.Assembly would hide
    /// System.Reflection.Assembly from code in Prirenor.Metadata.* namespaces (074).
    /// </summary>
    public class Assembly : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Assembly; }
        }

        public string File { get; set; }

        public byte[] BinaryFile { get; set; }
    }
}
