namespace PrireNor.Organization.SCIM.Schema
{
    /// <summary>
    /// Attribute names (lower case) that user synchronization does not treat as extra user
    /// properties.
    /// </summary>
    public static class ScimConstants
    {
        /// <summary>The WFUSER columns the synchronization maps itself.</summary>
        public static readonly string[] MAIN_ATTRIBUTES =
        {
            "iduser", "fullname", "username", "domain", "enabled", "contactemail", "contactcell",
            "contactmessenger", "idbossuser", "guiduser", "bacreatedtime", "balastupdated"
        };

        /// <summary>The catalog user properties mapped elsewhere (manager goes to idBossUser).</summary>
        public static readonly string[] EXCLUDED_ATTRIBUTES = { "manager", "userid" };
    }
}
