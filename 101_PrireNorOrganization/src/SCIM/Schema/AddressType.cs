namespace PrireNor.Organization.SCIM.Schema
{
    /// <summary>
    /// Address Type Schema values 
    /// Reference: http://www.simplecloud.info/specs/draft-scim-core-schema-01.html#anchor16
    /// </summary>
    public enum AddressType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Untyped, 

        /// <summary>
        /// Address is a home address
        /// </summary>
        Home,

        /// <summary>
        /// Address is a work address
        /// </summary>
        Work,

        /// <summary>
        /// Other
        /// </summary>
        Other
    }
}
