using System.Collections.Generic;
using Prirenor.Metadata.Security.Authentication.Multiple;

namespace Prirenor.Metadata.Security.Authentication
{
    /// <summary>
    /// The multiple authentication method of the catalog: the authenticators users choose from.
    /// </summary>
    public class MultipleMethod : IAuthenticationMethod
    {
        public string Type { get; set; }

        public string Subtype { get; set; }

        public List<Authenticator> Authenticators { get; set; }

        string IAuthenticationMethod.Type
        {
            get { return Type; }
            set { Type = value; }
        }

        string IAuthenticationMethod.Subtype
        {
            get { return Subtype; }
            set { Subtype = value; }
        }
    }
}
