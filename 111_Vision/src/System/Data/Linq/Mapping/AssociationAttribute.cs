using System;

namespace System.Data.Linq.Mapping
{
    /// <summary>
    /// Marks a property or field as an association between entities
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class AssociationAttribute : DataAttribute
    {
        private bool deleteOnNull;

        /// <summary>
        /// True if the related entity is deleted when the association is set to null
        /// </summary>
        public bool DeleteOnNull
        {
            get { return deleteOnNull; }
            set { deleteOnNull = value; }
        }

        private string deleteRule;

        /// <summary>
        /// Delete rule of the association
        /// </summary>
        public string DeleteRule
        {
            get { return deleteRule; }
            set { deleteRule = value; }
        }

        private bool isForeignKey;

        /// <summary>
        /// True if this side of the association holds the foreign key
        /// </summary>
        public bool IsForeignKey
        {
            get { return isForeignKey; }
            set { isForeignKey = value; }
        }

        private bool isUnique;

        /// <summary>
        /// True if the association is unique
        /// </summary>
        public bool IsUnique
        {
            get { return isUnique; }
            set { isUnique = value; }
        }

        private string otherKey;

        /// <summary>
        /// Join key for the other entity
        /// </summary>
        public string OtherKey
        {
            get { return otherKey; }
            set { otherKey = value; }
        }

        private string thisKey;

        /// <summary>
        /// Join key for this entity
        /// </summary>
        public string ThisKey
        {
            get { return thisKey; }
            set { thisKey = value; }
        }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        public AssociationAttribute() { }
    }
}
