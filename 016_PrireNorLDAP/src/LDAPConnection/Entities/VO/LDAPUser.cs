using System;
using System.Collections.Generic;

namespace Prirenor.LDAPConnection.Entities.VO
{
    /// <summary>
    /// A user entry read from the directory: its attributes by name (directory attribute names
    /// are not case sensitive) with their values as text.
    /// </summary>
    public class LDAPUser : ILDAPUser
    {
        private readonly Dictionary<string, List<string>> _attributes = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public void AddAttribute(string attributeName, List<string> values)
        {
            _attributes[attributeName] = values;
        }

        public List<string> GetUserAttribute(string attributeName)
        {
            List<string> values;
            return attributeName != null && _attributes.TryGetValue(attributeName, out values) ? values : null;
        }
    }
}
