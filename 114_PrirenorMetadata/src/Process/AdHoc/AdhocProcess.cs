/*
 * Holds the stored settings of an ad hoc process as plain get/set properties with no validation.
 * Only Type is fixed: it always returns Objects.AdhocProcess and is tagged by the Metadata
 * attribute as the type property. Nullable members such as Category and SummaryForm stay null
 * until set, and ProcessGroup defaults to Guid.Empty.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// A live (ad hoc) process.
    /// </summary>
    public class AdhocProcess : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.AdhocProcess; }
        }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public System.Guid? Category { get; set; }

        public System.DateTime CreationDate { get; set; }

        public int UserCreatorId { get; set; }

        public int Version { get; set; }

        public System.Guid ProcessGroup { get; set; }

        public ProcessState State { get; set; }

        public bool Disabled { get; set; }

        public bool EnableAlarms { get; set; }

        public bool EnableCustomizedCaseNumber { get; set; }

        public System.Guid? SummaryForm { get; set; }
    }
}
