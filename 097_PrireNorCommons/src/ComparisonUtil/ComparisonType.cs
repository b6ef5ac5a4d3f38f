namespace PrireNor.Commons.ComparisonUtil
{
    #region Enumerators

    /// <summary>
    /// Enum that specifies the different comparison types that can be applied
    /// when comparing objects.
    /// </summary>
    public enum ComparisonType
    {
        /// <summary>
        /// Zero is the value an unset field or a default(ComparisonType) gets, so a property with
        /// no explicit choice ends up here rather than in one of the named modes.
        /// </summary>
        Default = 0,

        /// <summary>
        /// Used when the properties of the compared objects need to be compared
        /// based on their values.
        /// </summary>
        CompareValues = 1,

        /// <summary>
        /// Used when the properties of the compared objects need to be compared
        /// based on their object references.
        /// </summary>
        CompareReferences = 2,

        /// <summary>
        /// Used when the properties of the compared objects need to be compared
        /// based on the values of its items. Only valid for collection object types.
        /// </summary>
        CompareCollectionItemsValues = 3,

        /// <summary>
        /// Used when the properties of the compared objects need to be compared
        /// based on references of its items. Only valid for collection object types.
        /// </summary>
        CompareCollectionItemsReferences = 4,

        /// <summary>
        /// Ignores the comparison of the object properties.
        /// </summary>
        Ignore = 5
    }
    #endregion
}
