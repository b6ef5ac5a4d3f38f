using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Forms
{
    /// <summary>
    /// A form of the metadata catalog.
    /// </summary>
    public class Form : MetadataObjectAdapter
    {
        public override Objects Type
        {
            get { return Objects.Form; }
        }

        /// <summary>The form definition as JSON: the catalog object's content itself.</summary>
        [Metadata(PropertyType = PropertyType.Content)]
        public string Json { get; set; }

        /// <summary>A shallow copy (031's strategies change the copy's Json).</summary>
        public object Clone() { return MemberwiseClone(); }
    }
}
