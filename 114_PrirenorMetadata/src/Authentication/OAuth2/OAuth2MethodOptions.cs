using System.Collections.Generic;

namespace Prirenor.Metadata.Authentication.OAuth2
{
    /// <summary>
    /// The OAuth2 part of a catalog authentication method: the flows and the name of the active one.
    /// </summary>
    public class OAuth2MethodOptions
    {
        public string ActiveFlow { get; set; }

        public List<Flow> Flows { get; set; }
    }
}
