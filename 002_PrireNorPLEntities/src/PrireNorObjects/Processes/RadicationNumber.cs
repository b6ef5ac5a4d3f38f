/*
 * Maps a row of the RadicationNumber table. A row holds level, configuration and location
 * integers, an optional prefix, Sequence and suffix, an optional Rule, the owning Application, a
 * Guid and a dply column.
 */
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Utilities;
using PrireNor.PL.Entities.PrireNorObjects.Rules;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    /// <summary>
    /// Business entity representing a RadicationNumber table.
    /// </summary>
    [Table("RadicationNumber", TableContentType.Metadata)]
    public abstract class RadicationNumber
    {
        // ReSharper disable InconsistentNaming

        [Column("idRadicationNumber", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idRadicationNumber { get; set; }

        [Column("radNumberLevel", CanBeNull = false)]
        public abstract int radNumberLevel { get; set; }

        [Column("radNumberConfiguration", CanBeNull = false)]
        public abstract int radNumberConfiguration { get; set; }

        [Column("radNumberLocation", CanBeNull = false)]
        public abstract int radNumberLocation { get; set; }

        /// <summary>
        /// The prefix and the suffix lack CanBeNull = false, so either may be null.
        /// </summary>
        [Column("radNumberPrefix")]
        public abstract string radNumberPrefix { get; set; }

        /// <summary>
        /// Typed as the Sequence entity although the column holds its id. ReferenceRelationUsed is
        /// true here and on idRule, while the system entity items set it to false.
        /// </summary>
        [Column("idSequence")]
        [ReferenceRelationUsed(true)]
        public abstract Sequence idSequence { get; set; }

        [Column("radNumberSuffix")]
        public abstract string radNumberSuffix { get; set; }

        [Column("idRule")]
        [ReferenceRelationUsed(true)]
        public abstract Rule idRule { get; set; }

        /// <summary>
        /// The Application reference carries CompositionMultipleRelationOwner(true), as Workflow
        /// does on PresentationAction.
        /// </summary>
        [Column("idApplication")]
        [CompositionMultipleRelationOwner(true)]
        public abstract Application idApplication { get; set; }

        [Column("guidRadicationNumber", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract System.Guid guidRadicationNumber { get; set; }

        [Column("dplyRadicationNumber", CanBeNull = false)]
        public abstract int dplyRadicationNumber { get; set; }

        // ReSharper restore InconsistentNaming
    }
}
