namespace System.Data.Linq.Mapping
{
    using System;

    /// <summary>
    /// The association attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple=false)]
    public sealed class AssociationAttribute : DataAttribute
    {
        /// <summary>
        /// Plain settings holders: flags default to false and keys to null, and nothing is
        /// validated here. Only one attribute is allowed per property or field.
        /// </summary>
        private bool deleteOnNull;
        /// <summary>
        /// Free text. No rule value is checked in this class.
        /// </summary>
        private string deleteRule;
        private bool isForeignKey;
        private bool isUnique;
        /// <summary>
        /// Both keys are member-name lists held as text, e.g. "Member1, Member2". Splitting and
        /// matching them is left to whoever reads the attribute.
        /// </summary>
        private string otherKey;
        private string thisKey;

        /// <summary>
        /// Delete on null setting
        /// </summary>
        public bool DeleteOnNull
        {
            get { return this.deleteOnNull; }
            set { this.deleteOnNull = value; }
        }

        /// <summary>
        /// Delete rule setting
        /// </summary>
        public string DeleteRule
        {
            get { return this.deleteRule; }
            set { this.deleteRule = value; }
        }

        /// <summary>
        /// Indicates whether this part of the association holds the foreign
        /// key and the reference to the target entity. Only one side of the
        /// association can set this property to true. When false, this is
        /// the "other" side.
        /// </summary>
        public bool IsForeignKey
        {
            get { return this.isForeignKey; }
            set { this.isForeignKey = value; }
        }

        /// <summary>
        /// True indicates we refer to at most one target. False
        /// indicates we can refer to multiple targets.
        /// </summary>
        public bool IsUnique
        {
            get { return this.isUnique; }
            set { this.isUnique = value; }
        }

        /// <summary>
        /// Identifies the members use to join the entity types in this
        /// association. This can be multiple members, such as
        /// "Member1, Member2, Member3".
        /// </summary>
        public string OtherKey
        {
            get { return this.otherKey; }
            set { this.otherKey = value; }
        }

        /// <summary>
        /// Identifies the members on 'this' side of the association which
        /// are used to join to the 'other' entity. This can be
        /// multiple members, such as "Member1, Member2, Member3".
        /// </summary>
        public string ThisKey
        {
            get { return this.thisKey; }
            set { this.thisKey = value; }
        }
    }
}
