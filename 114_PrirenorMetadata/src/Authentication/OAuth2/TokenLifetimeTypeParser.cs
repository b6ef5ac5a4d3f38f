using System;

namespace Prirenor.Metadata.Authentication.OAuth2
{
    /// <summary>
    /// Converts a <see cref="TokenLifetimeType"/> to and from the name the catalog and the site
    /// settings hold.
    /// </summary>
    public static class TokenLifetimeTypeParser
    {
        public static string ToName(TokenLifetimeType type)
        {
            return type.ToString();
        }

        /// <summary>
        /// The member of that name, in any casing; an empty or unknown name gives Absolute.
        /// </summary>
        public static TokenLifetimeType ToType(string name)
        {
            TokenLifetimeType type;
            if (!string.IsNullOrEmpty(name) && Enum.TryParse(name.Trim(), true, out type) && Enum.IsDefined(typeof(TokenLifetimeType), type))
            {
                return type;
            }
            return TokenLifetimeType.Absolute;
        }
    }
}
