namespace PrireNor.WFES.Util.MapInfoService.Model
{
    /// <summary>
    /// Defines the allowed types of elements in the data mapping definition
    /// </summary>
    public enum DataSourceElementType
    {
        /// <summary>
        /// The numbers are given explicitly, so renumbering them changes what stored mappings mean.
        /// </summary>
        Object = 0,
        Array = 1,
        ArrayAppend = 2,
        ArrayReplace = 3,
        ArrayReplaceWithChildren = 4,
        Value = 5,
        ValueBinaryData = 6,
        ValueBinaryFileName = 7,
        // An array written over the records that already exist (StoreInfoProviderService groups it with the other arrays).
        ArrayExistingRecords = 8
    }
}
