namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Tells how an element path is written.
    /// </summary>
    public enum XpathType
    {
        /// <summary>
        /// The element path is in an using Entity.RelatedEntity.AttributeName notation
        /// </summary>
        Model,

        /// <summary>
        /// The element path is in as literal value
        /// </summary>
        Literal,

        /// <summary>
        /// The element path is none
        /// </summary>
        None
    }
}
