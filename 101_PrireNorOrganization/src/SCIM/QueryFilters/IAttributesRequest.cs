namespace PrireNor.Organization.SCIM.QueryFilters
{
    /// <summary>
    /// Applies the SCIM attributes parameter, returning a value only when its attribute was
    /// requested.
    /// </summary>
    public interface IAttributesRequest
    {
        /// <summary>
        /// String form of the generic overload below.
        /// </summary>
        string GetAttributeValue(string attributeName, string attributeValue, string[] requestedAttributes);

        /// <summary>
        /// Returns a generic value if the attribute is in the list
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="attributeName"></param>
        /// <param name="attributeValue"></param>
        /// <param name="requestedAttributes"></param>
        /// <returns></returns>
        T GetAttributeValue<T>(string attributeName, T attributeValue, string[] requestedAttributes);
    }
}
