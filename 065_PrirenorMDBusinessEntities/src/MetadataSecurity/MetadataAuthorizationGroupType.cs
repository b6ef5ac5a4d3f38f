namespace Prirenor.MD.BusinessEntities.MetadataSecurity
{
    /// <summary>
    /// Profile type
    /// </summary>
    public enum MetadataAuthorizationGroupType
    {
        /// <summary>
        /// The enum default is 0, but the constructors choose Project instead.
        /// </summary>
        Internal = 0,
        Project = 1,
    }
}
