using Prirenor.Injection.Registration;


namespace Prirenor.LDAP
{
    /// <summary>
    /// Module of LDAP.
    /// </summary>
    public class LdapModule : IModule
    {
        /// <summary>
        /// Starts the module.
        /// </summary>
        /// <param name="binder">Binder of modules.</param>
        public void Configure(IBinder binder)
        {
            // Registers the default implementations found in this assembly and namespace, such as
            // LDAPManager through its attribute.
            var type = typeof(LdapModule);
            binder.RegisterDefaultInterfaceImplementations(type.Assembly, type.Namespace);
        }
    }
}
