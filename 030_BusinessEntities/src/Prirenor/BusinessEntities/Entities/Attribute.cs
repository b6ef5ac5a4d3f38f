/*
 * Maps one row of the ATTRIB table to an object through LINQ to SQL attributes, each property
 * backed by a private field and bound to a named column. The setters store whatever they are
 * given. Nothing here enforces the CanBeNull = false markings or checks the ids. Four associations
 * link the row to other rows: two Entity rows, through IdEntity and the nullable IdRelatedEntity,
 * and two Rule rows, through IdCalculationRule and IdConstraintRule matched against Rule.IdRule.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using Prirenor.BusinessEntities.Rules;

namespace Prirenor.BusinessEntities.Entities
{
    [Table(Name = "ATTRIB")]
    public class Attribute
    {
        #region Properties
        private int _id;
        /// <summary>
        /// IsDbGenerated together with IsPrimaryKey means the database assigns this key on insert
        /// and the value is read back into the object afterwards, so a value set before insert is
        /// not the one stored.
        /// </summary>
        [Column(Name = "idAttrib", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _name;
        /// <summary>
        /// CanBeNull = false marks the column as non-null, but the setter accepts null; the same
        /// holds for DisplayName and Source.
        /// </summary>
        [Column(Name = "attribName", CanBeNull = false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _displayName;
        [Column(Name = "attribDisplayName", CanBeNull = false)]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
        private string _description;
        /// <summary>
        /// With no CanBeNull setting, this string column maps as nullable, as do HelpText,
        /// ExtendedSource and DefaultValue.
        /// </summary>
        [Column(Name = "attribDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        private string _helpText;
        [Column(Name = "attribHelpText")]
        public string HelpText
        {
            get { return _helpText; }
            set { _helpText = value; }
        }
        private Prirenor.DA.Defs.EDataType _type;
        [Column(Name = "attribType")]
        public Prirenor.DA.Defs.EDataType Type
        {
            get { return _type; }
            set { _type = value; }
        }
        private Prirenor.DA.Defs.EAttributeType _attributeType;
        [Column(Name = "attribAttributeType")]
        public Prirenor.DA.Defs.EAttributeType AttributeType
        {
            get { return _attributeType; }
            set { _attributeType = value; }
        }
        private string _source;
        [Column(Name = "attribSrc", CanBeNull = false)]
        public string Source
        {
            get { return _source; }
            set { _source = value; }
        }

        /// <summary>
        /// Unlike the other members, this one has no named backing field. The column name
        /// attribSize differs from the property name, so queries written against the table must use
        /// attribSize.
        /// </summary>
        [Column(Name = "attribSize")]
        public int MaxLength
        {
            get;
            set;
        }         

        private int _idEntity;
        /// <summary>
        /// A non-nullable int, so it always holds a value; the Entity association below matches it
        /// against Entity.Id.
        /// </summary>
        [Column(Name = "idEnt")]
        public int IdEntity
        {
            get { return _idEntity; }
            set { _idEntity = value; }
        }
        private int? _idRelatedEntity;
        /// <summary>
        /// Nullable; when it is null the RelatedEntity association has no key to match.
        /// </summary>
        [Column(Name = "idEntRelated")]
        public int? IdRelatedEntity
        {
            get { return _idRelatedEntity; }
            set { _idRelatedEntity = value; }
        }        
        /// <summary>
        /// Calculation and constraint rules are optional; null means no rule is attached. The
        /// associations below join through these ids.
        /// </summary>
        private int? _idCalculationRule;
        /// <summary>
        /// Declared next to _idCalculationRule, but its property follows IdCalculationRule below.
        /// </summary>
        private int? _idConstraintRule;
        [Column(Name = "idCalcRule")]
        public int? IdCalculationRule
        {
            get { return _idCalculationRule; }
            set { _idCalculationRule = value; }
        }
        [Column(Name = "idConstraintRule")]
        public int? IdConstraintRule
        {
            get { return _idConstraintRule; }
            set { _idConstraintRule = value; }
        }
        private Guid _guid;
        /// <summary>
        /// Non-nullable Guid column, so it always holds a value.
        /// </summary>
        [Column(Name = "guidAttrib")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        private string _extendedSource;
        [Column(Name = "attribExtSrc")]
        public string ExtendedSource
        {
            get { return _extendedSource; }
            set { _extendedSource = value; }
        }
        private int _excludedExtendedSrc;
        /// <summary>
        /// Stored as an int column rather than a bool, as are AutoExtendSource and Deleted.
        /// </summary>
        [Column(Name = "attribExclExtSrc")]
        public int ExcludedExtendedSrc
        {
            get { return _excludedExtendedSrc; }
            set { _excludedExtendedSrc = value; }
        }
        private int _autoExtendSource;
        [Column(Name = "attribAutoExtSrc")]
        public int AutoExtendSource
        {
            get { return _autoExtendSource; }
            set { _autoExtendSource = value; }
        }
        private int? _displayOrder;
        /// <summary>
        /// Nullable, so an attribute may carry no display order at all.
        /// </summary>
        [Column(Name = "attribDisplayOrder")]
        public int? DisplayOrder
        {
            get { return _displayOrder; }
            set { _displayOrder = value; }
        }
        private MetadataState _deploymentState;
        [Column(Name = "dplyAttrib")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
        private string _defaultValue;
        [Column(Name="defaultValue")]
        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }
        private Guid? idContentType;
        [Column(Name = "idContentType")]
        public Guid? IdContentType
        {
            get { return idContentType; }
            set { idContentType = value; }
        }
        int _deleted;
        /// <summary>
        /// The class does not filter on this column; any handling of deleted rows happens wherever
        /// attributes are queried.
        /// </summary>
        [Column(Name = "deleted")]
        public int Deleted
        {
            get { return _deleted; }
            set { _deleted = value; }
        }
        
        private Entity _entity;
        /// <summary>
        /// ThisKey names the IdEntity member of this class and OtherKey the Id member of Entity; a
        /// row is linked when the two values are equal.
        /// </summary>
        [Association(ThisKey = "IdEntity", OtherKey = "Id")]
        public Entity Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }
        private Entity _relatedEntity;
        /// <summary>
        /// The same join as Entity, but through IdRelatedEntity, so the two properties can reach
        /// different Entity rows.
        /// </summary>
        [Association(ThisKey = "IdRelatedEntity", OtherKey = "Id")]
        public Entity RelatedEntity
        {
            get { return _relatedEntity; }
            set { _relatedEntity = value; }
        }
        /// <summary>
        /// CalculationRule related to the attribute. Could be null
        /// </summary>
        private Rule _calculationRule;
        /// <summary>
        /// Joins on Rule.IdRule rather than an Id member, matching the nullable IdCalculationRule.
        /// </summary>
        [Association(ThisKey = "IdCalculationRule", OtherKey = "IdRule")]
        public Rule CalculationRule
        {
            get { return _calculationRule; }
            set { _calculationRule = value; }
        }
        /// <summary>
        /// ConstraintRule related to the attribute. Could be null
        /// </summary>
        private Rule _constraintRule;
        [Association(ThisKey = "IdConstraintRule", OtherKey = "IdRule")]
        public Rule ConstraintRule
        {
            get { return _constraintRule; }
            set { _constraintRule = value; }
        }
        #endregion
    }
}
