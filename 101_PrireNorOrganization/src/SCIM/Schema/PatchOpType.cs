namespace PrireNor.Organization.SCIM.Schema
{
    /// <summary>
    /// Patch Operation Type Schema values 
    /// Reference: http://www.simplecloud.info/specs/draft-scim-core-schema-01.html#anchor21
    /// </summary>
    public enum PatchOpType
    {
        /// <summary>
        /// No Patch Operation Type
        /// </summary>
        None,
        /// <summary>
        /// Add Patch Operation Type
        /// </summary>
        Add,
        
        /// <summary>
        /// Replace Patch Operation Type
        /// </summary>
        Replace,
        
        /// <summary>
        /// Remove Patch Operation Type
        /// </summary>
        Remove
    }
}
