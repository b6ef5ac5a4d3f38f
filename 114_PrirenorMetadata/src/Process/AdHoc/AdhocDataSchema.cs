using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The data schema of a live (ad hoc) process.
    /// </summary>
    public class AdhocDataSchema : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.AdhocDataSchema; }
        }
    }
}
