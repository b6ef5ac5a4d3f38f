using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.ComponentLibrary
{
    /// <summary>
    /// A component library of the business rules.
    /// </summary>
    public class ComponentLibrary : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.BR_ComponentLibrary; }
        }

        /// <summary>
        /// The library's file name, e.g. "MyLibrary.dll", and its bytes.
        /// </summary>
        public string FileName { get; set; }

        public byte[] File { get; set; }
    }
}
