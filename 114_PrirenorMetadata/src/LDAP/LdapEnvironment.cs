using System.Collections.Generic;
using Prirenor.Metadata.Configuration.Environment;

namespace Prirenor.Metadata.LDAP
{
    /// <summary>
    /// The directory synchronisation options of one environment (the members the LDAP merge,
    /// the scheduler and the authentication read).
    /// </summary>
    public class LdapEnvironment
    {
        /// <summary>The environment these options belong to.</summary>
        public EnvironmentType Environment { get; set; }

        public bool Enabled { get; set; }

        /// <summary>Hour of the day the synchronisation runs.</summary>
        public int SyncHour { get; set; }

        /// <summary>Path of the directory, "LDAP://...".</summary>
        public string Url { get; set; }

        public string Username { get; set; }

        /// <summary>The password, stored encrypted.</summary>
        public string Password { get; set; }

        /// <summary>Search filter; "F:" first passes the rest unchanged.</summary>
        public string Filter { get; set; }

        /// <summary>The directory attribute that holds the account name.</summary>
        public string UserAccountProperty { get; set; }

        /// <summary>Domain given to the synchronised users; blank to read it from the directory.</summary>
        public string Domain { get; set; }

        /// <summary>Mappings: user attribute name to directory attribute name.</summary>
        public Dictionary<string, string> Claims { get; set; } = new Dictionary<string, string>();

        /// <summary>Default values of user attributes for new users.</summary>
        public Dictionary<string, string> Defaults { get; set; } = new Dictionary<string, string>();
    }
}
