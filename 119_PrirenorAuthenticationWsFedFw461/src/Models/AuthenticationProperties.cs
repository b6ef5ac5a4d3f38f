using System.Collections.Generic;

namespace Prirenor.Authentication.WsFed.Fw461.Models
{
    /// <summary>
    /// Values carried through the identity provider in the wctx parameter of the sign-in request
    /// and given back with the principal of the callback.
    /// </summary>
    public class AuthenticationProperties
    {
        public AuthenticationProperties()
        {
            Items = new Dictionary<string, string>();
        }

        public IDictionary<string, string> Items { get; private set; }
    }
}
