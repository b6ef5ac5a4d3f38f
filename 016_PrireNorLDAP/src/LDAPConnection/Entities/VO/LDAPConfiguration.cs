using System.Collections.Generic;

namespace Prirenor.LDAPConnection.Entities.VO
{
    /// <summary>
    /// What a directory query needs: the server path, the account to bind with (the password in
    /// clear; none binds anonymously), the search filter, the account attribute and the mapped
    /// attributes (user attribute name to directory attribute name) to read.
    /// </summary>
    public class LDAPConfiguration
    {
        public string UrlServer { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string UserAccountProperty { get; set; }

        public string Filter { get; set; }

        public Dictionary<string, string> Claims { get; set; }
    }
}
