using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Entities.Shortcuts
{
    /// <summary>
    /// A group in which process shortcuts are shown.
    /// </summary>
    public class ShortcutsClassification : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.ShortcutsClassification; }
        }

        public string DisplayName { get; set; }
    }
}
