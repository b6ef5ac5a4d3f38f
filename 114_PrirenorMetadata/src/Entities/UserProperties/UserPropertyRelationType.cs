namespace Prirenor.Metadata.Entities.UserProperties
{
    /// <summary>
    /// How a user property stores its value.
    /// </summary>
    public enum UserPropertyRelationType
    {
        /// <summary>A simple attribute of the user entity.</summary>
        Attrib,

        /// <summary>An attribute of the user entity that points to an instance of another entity.</summary>
        Catalog,

        /// <summary>A many-to-many relation (fact) between the user entity and another entity.</summary>
        Fact
    }
}
