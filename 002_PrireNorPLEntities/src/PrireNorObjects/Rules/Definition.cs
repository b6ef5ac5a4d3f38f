/*
 * Persistence mapping for a vocabulary definition in BADefinition. A row must reference a
 * Vocabulary and carries a type, an expression, its data type and its destination use as ints or
 * strings, plus an optional XPath expression, constant value, version and related Entity. It has a
 * required name, guid and deployment state. It can also belong, as a composition part, to a
 * VocabularyContext and to an owning Vocabulary.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CVocabularyDep.VOs;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules
{
    [Table("BADefinition", TableContentType.Metadata)]
    public abstract class Definition
    {
        #region Attributes
        [Column("idBADefinition", CanBeNull = false),
        TypeColumn("Id")]
        public abstract int idBADefinition { get; set; }

        /// <summary>
        /// Required; the Vocabulary object is loaded through the stored id.
        /// </summary>
        [Column("idBAVocabulary", CanBeNull = false),
        ReferenceRelationUsed(true)]
        public abstract Vocabulary idBAVocabulary { get; set; }

        /// <summary>
        /// The type, data type and destination use are plain ints with no enum shown here.
        /// </summary>
        [Column("definitionType", CanBeNull = false)]
        public abstract int definitionType { get; set; }

        [Column("expression", CanBeNull = false)]
        public abstract string expression { get; set; }

        /// <summary>
        /// Get-only; the XPath column is read through its wrapper type and may be empty.
        /// </summary>
        [Column("xPathExpression")]
        public abstract CVocabularyDepXPathExpressionWrapper xPathExpression { get; }

        [Column("constantValue")]
        public abstract string constantValue { get; set; }

        [Column("expressionDataType", CanBeNull = false)]
        public abstract int expressionDataType { get; set; }

        [Column("destinationUse", CanBeNull = false)]
        public abstract int destinationUse { get; set; }

        [Column("version")]
        public abstract string version { get; set; }

        /// <summary>
        /// Optional link to an Entity, stored as its id.
        /// </summary>
        [Column("idRelatedEntity"),
        ReferenceRelationUsed(true)]
        public abstract Entity idRelatedEntity { get; set; }

        [Column("guidBADefinition", CanBeNull = false),
        TypeColumn("Guid")]
        public abstract Guid guidBADefinition { get; set; }

        [Column("dplyBADefinition", CanBeNull = false)]
        public abstract int dplyBADefinition { get; set; }

        /// <summary>
        /// Required and marked as the Name type column; the display name and description below are
        /// optional.
        /// </summary>
        [Column("definitionName", CanBeNull = false),
        TypeColumn("Name")]
        public abstract string definitionName { get; set; }

        [Column("definitionDisplayName")]
        public abstract string definitionDisplayName { get; set; }

        [Column("definitionDescription")]
        public abstract string definitionDescription { get; set; }
        #endregion Atributos

        #region Relations database
        /// <summary>
        /// Composition owner reference to a context. Like the owner vocabulary below, it does not
        /// set CanBeNull = false, unlike the required idBAVocabulary above.
        /// </summary>
        [Column("idBAVContext"),
        CompositionMultipleRelationOwner(true)]
        public abstract VocabularyContext idBAVContext { get; set; }

        /* Vocabulario relacionado que contiene estos elementos */
        [Column("idBAVocabularyOwner"),
        CompositionMultipleRelationOwner(true)]
        public abstract Vocabulary idBAVocabularyOwner { get; set; }

        #endregion Relaciones de la base de datos
    }
}
