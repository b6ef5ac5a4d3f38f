namespace Prirenor.MD.BusinessEntities.MetadataSecurity
{
    /// <summary>
    /// Entity to store works permissions over a metadata project item with a specific type
    /// </summary>
    public class MetadataAuthorizationPermission
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataAuthorizationPermission"/> class.
        /// </summary>
        public MetadataAuthorizationPermission()
        {
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public MetadataAuthorizationPermissionType Type { get; set; }

        /// <summary>
        /// Gets or sets the access.
        /// </summary>
        /// <value>The access.</value>
        public MetadataAuthorizationPermissionAccess Access { get; set; }
    }
}
