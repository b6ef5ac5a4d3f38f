using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata
{
    /// <summary>
    /// A sequence of the catalog (case numbers and other counters): where it starts and how it grows.
    /// Its current value is kept apart, in BIZSEQUENCEVALUE (017's SequenceDataManager). Written from
    /// 017's callers (SequenceManager, LiveProcessEngineClient).
    /// </summary>
    public class Sequence : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Sequence; }
        }

        /// <summary>The first value the sequence gives.</summary>
        public int Seed { get; set; }

        /// <summary>What each later value adds to the one before.</summary>
        public int Increment { get; set; }

        /// <summary>The integer id of the sequence in the older tables; null for a sequence made since.</summary>
        public int? LegacyId { get; set; }
    }
}
