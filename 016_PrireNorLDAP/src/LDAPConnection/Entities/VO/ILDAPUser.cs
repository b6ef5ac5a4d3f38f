using System.Collections.Generic;

namespace Prirenor.LDAPConnection.Entities.VO
{
    /// <summary>
    /// A user entry read from the directory.
    /// </summary>
    public interface ILDAPUser
    {
        /// <summary>
        /// The values of a directory attribute; null when the entry has no such attribute.
        /// </summary>
        List<string> GetUserAttribute(string attributeName);
    }
}
