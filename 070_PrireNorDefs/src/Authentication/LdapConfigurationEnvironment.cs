/*
 * Holds LDAP connection and synchronization settings for one environment type. Every value is
 * fixed by the constructor through private setters, and a second class wraps a list of these
 * entries.
 */
using Prirenor.Metadata.Configuration.Environment;
using System.Collections.Generic;

namespace PrireNor.Defs.Authentication
{
    public class LdapConfigurationEnvironment
    {
        public EnvironmentType Environment { get; private set; }
        public string Filter { get; private set; }
        public string UserAccountProperty { get; private set; }
        public int SynchHour { get; private set; }
        public string Url { get; private set; }
        public bool Enabled { get; private set; }
        public string Domain { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }


        /// <summary>
        /// Stores each argument as given, without checks, so null strings are kept.
        /// </summary>
        public LdapConfigurationEnvironment(EnvironmentType environment, string filter, string userAccountProperty, int synchHour,
            string url, bool enabled, string domain, string userName, string password)
        {
            this.Environment = environment;
            this.Filter = filter;
            this.UserAccountProperty = userAccountProperty;
            this.SynchHour = synchHour;
            this.Url = url;
            this.Enabled = enabled;
            this.Domain = domain;
            this.UserName = userName;
            this.Password = password;
        }
    }

    public class LdapConfigurationEnvironments
    {
        /// <summary>
        /// Unlike the entries, the list has a public setter; the constructor stores the reference
        /// it is given.
        /// </summary>
        public List<LdapConfigurationEnvironment> Environments { get; set; }
        public LdapConfigurationEnvironments(List<LdapConfigurationEnvironment> environments)
        {
            this.Environments = environments;
        }
    }
}
