namespace PrireNor.PL.Entities.PrireNorObjects.Organizations.Constant
{
    /// <summary>
    /// Posible values to represent the UserPropertyType
    /// </summary>
    public enum UserPropertyTypeDefinition
    {
        /// <summary>
        /// default(UserPropertyTypeDefinition) is 0, which is neither kind.
        /// </summary>
        System = 1,
        User = 2
    }
}
