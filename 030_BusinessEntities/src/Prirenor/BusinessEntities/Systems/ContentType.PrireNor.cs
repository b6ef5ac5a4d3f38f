namespace PrireNor.BusinessEntities.Systems
{
    /// <summary>
    /// Defines content types supported by web services
    /// </summary>
    public enum ContentType
    {
        /// <summary>
        /// Implicitly numbered, so XML is 0 and is the default of an unset field.
        /// </summary>
        XML,
        JSON
    }
}
