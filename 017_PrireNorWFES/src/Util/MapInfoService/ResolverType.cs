namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Tells how a mapping element gets its value.
    /// </summary>
    public enum ResolverType
    {
        /// <summary>
        /// The element should be resolved using an entity relation path
        /// </summary>
        ModelResolver,

        /// <summary>
        /// The element should be resolved as literal value
        /// </summary>
        LiteralResolver,

        /// <summary>
        /// The element should can not be resolved
        /// </summary>
        None
    }
}
