using System.Collections.Generic;

namespace Prirenor.Metadata.Authentication.OAuth2
{
    /// <summary>
    /// One OAuth2 flow of a catalog authentication method, with its properties.
    /// </summary>
    public class Flow
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public List<Property> Properties { get; set; }
    }
}
