namespace PrireNor.Organization.SCIM.Schema
{
    /// <summary>
    /// Email Type Schema values 
    /// Reference: http://www.simplecloud.info/specs/draft-scim-core-schema-01.html#anchor17
    /// </summary>
    public enum EmailType
    {
        /// <summary>
        /// Other
        /// </summary>
        Other,

        /// <summary>
        /// Email address is an email address for the home
        /// </summary>
        Home,

        /// <summary>
        /// Email address is an email address at work
        /// </summary>
        Work,

    }
}
