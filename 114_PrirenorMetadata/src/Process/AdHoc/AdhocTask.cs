using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// A task of a live (ad hoc) process.
    /// </summary>
    public class AdhocTask : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.AdhocTask; }
        }
    }
}
