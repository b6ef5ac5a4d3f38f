using System;
using System.Linq;

namespace PrireNor.Organization.SCIM.QueryFilters
{
    /// <summary>
    /// Applies the SCIM "attributes" query parameter (RFC 7644 section 3.4.2.5): with no requested
    /// attributes every value is returned; otherwise a value is returned when its attribute, its
    /// parent (for "name.givenname", "name") or one of its sub-attributes was requested, and the
    /// type's default (null) otherwise. Names are compared without case.
    /// </summary>
    public class AttributesRequest : IAttributesRequest
    {
        public string GetAttributeValue(string attributeName, string attributeValue, string[] requestedAttributes)
        {
            return GetAttributeValue<string>(attributeName, attributeValue, requestedAttributes);
        }

        public T GetAttributeValue<T>(string attributeName, T attributeValue, string[] requestedAttributes)
        {
            return IsRequested(attributeName, requestedAttributes) ? attributeValue : default(T);
        }

        private static bool IsRequested(string attributeName, string[] requestedAttributes)
        {
            if (requestedAttributes == null || requestedAttributes.All(string.IsNullOrWhiteSpace))
            {
                return true;
            }

            string name = (attributeName ?? string.Empty).Trim();
            int dot = name.IndexOf('.');
            string parent = dot > 0 ? name.Substring(0, dot) : null;

            return requestedAttributes.Where(requested => !string.IsNullOrWhiteSpace(requested)).Select(requested => requested.Trim()).Any(requested =>
                string.Equals(requested, name, StringComparison.OrdinalIgnoreCase)
                || (parent != null && string.Equals(requested, parent, StringComparison.OrdinalIgnoreCase))
                || requested.StartsWith(name + ".", StringComparison.OrdinalIgnoreCase));
        }
    }
}
