namespace PrireNor.Organization.SCIM.Schema
{
    /// <summary>
    /// Phone Number Type Schema values 
    /// Reference: http://www.simplecloud.info/specs/draft-scim-core-schema-01.html#anchor18
    /// </summary>
    public enum PhoneNumberType
    {
        /// <summary>
        /// Other
        /// </summary>
        Other,

        /// <summary>
        /// Phone Number is the Home's phone number
        /// </summary>
        Home,

        /// <summary>
        /// Phone Number is the Work's phone number
        /// </summary>
        Work,

        /// <summary>
        /// Phone Number is a Fax
        /// </summary>
        Fax, 

        /// <summary>
        /// Phone Number is a Mobile device 
        /// </summary>
        Mobile,

        /// <summary>
        /// Phone Number is a Pager
        /// </summary>
        Pager
    }
}
