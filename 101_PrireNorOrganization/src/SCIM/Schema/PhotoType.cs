namespace PrireNor.Organization.SCIM.Schema
{
    /// <summary>
    /// User Photo Schema 
    /// Reference: http://www.simplecloud.info/specs/draft-scim-core-schema-01.html#anchor19
    /// </summary>
    public enum PhotoType
    {
        /// <summary>
        /// Original photo of the user
        /// </summary>
        Photo, 

        /// <summary>
        /// Smaller representation of Photo 
        /// </summary>
        Thumbnail
    }
}
