/*
 * Describes an entity attribute as a persistence-mapped abstract class over the Attrib metadata
 * table: names and help text, integer type codes, source and extended-source settings, display
 * order and size, and rule links. It is a composed part of its Entity, refers to a related entity
 * and to calculation and constraint rules, and owns a list of ECMAttribute parts.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Entities
{
    using System;
    using System.Collections.Generic;
    using PersistenceEngine.Attributes;
    using PrireNorObjects.ECM;
    using PrireNorObjects.ECM.Lobs.ECMMetadataDep.ManagerVO;
    using PrireNorObjects.ECM.Lobs.ECMMetadataDep.VOs;
    using PrireNorObjects.ECM.Lobs.ECMMetadataDep.VOs.ECMMetadataDepItem;
    using PrireNorObjects.Rules;

    [Table("Attrib", TableContentType.Metadata)]
    public abstract class Attribute
    {
        #region Properties

        [Column("idAttrib", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        [Column("attribName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract string Name { get; set; }

        [Column("attribDisplayName", CanBeNull = false)]
        public abstract string DisplayName { get; set; }

        [Column("attribDescription")]
        public abstract string Description { get; set; }

        [Column("attribHelpText")]
        public abstract string HelpText { get; set; }

        /// <summary>
        /// type of an attribute is int. Check the ValidValues.
        /// </summary>
        [Column("attribType", CanBeNull = false)]
        public abstract int Type { get; set; }

        /// <summary>
        /// attribute "atributeType"  is int. Check the ValidValues.
        /// </summary>
        [Column("attribAttributeType")]
        public abstract Nullable<int> AttributeType { get; set; }

        [Column("attribSrc", CanBeNull = false)]
        public abstract string Source { get; set; }

        /// <summary>
        /// Owner side of the composition that makes an attribute part of its entity through the
        /// idEnt column.
        /// </summary>
        [Column("idEnt", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract Entity Entity { get; set; }

        /// <summary>
        /// The related entity and both rules are optional references: their columns are not marked
        /// CanBeNull = false, unlike idEnt.
        /// </summary>
        [Column("idEntRelated")]
        [ReferenceRelationUsed(true)]
        public abstract Entity RelatedEntity { get; set; }

        [Column("idCalcRule")]
        [ReferenceRelationUsed(true)]
        public abstract Rule CalculationRule { get; set; }

        [Column("idConstraintRule")]
        [ReferenceRelationUsed(true)]
        public abstract Rule ConstraintRule { get; set; }

        [Column("guidAttrib", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        [Column("attribExtSrc")]
        public abstract string ExtendedSource { get; set; }

        /// <summary>
        /// The extended-source flags are stored as ints that must be present, while ExtendedSource
        /// itself may be null.
        /// </summary>
        [Column("attribExclExtSrc", CanBeNull = false)]
        public abstract int ExcludedExtendedSrc { get; set; }

        [Column("attribAutoExtSrc", CanBeNull = false)]
        public abstract int AutoExtendSource { get; set; }

        [Column("dplyAttrib", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }

        /// <summary>
        /// DisplayOrder and Size are nullable, so a missing value is null rather than zero.
        /// </summary>
        [Column("attribDisplayOrder")]
        public abstract Nullable<int> DisplayOrder { get; set; }

        [Column("attribSize")]
        public abstract Nullable<int> Size { get; set; }

        [Column("defaultValue")]
        public abstract string DefaultValue { get; set; }

        /// <summary>
        /// ECM attribute parts are linked back through idAttrib, the same column as Id above.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idAttrib")]
        public abstract List<ECMAttribute> ECMAttributeList { get; set; }

        #endregion Properties
    }
}
