/*
 * Gives the LDAP component its own exception type. Each constructor passes its arguments to
 * BaseApplicationException and then sets Prefix to EPrefix.LDAP, so every instance carries the
 * LDAP prefix, including one rebuilt from serialized data.
 */
using System;
using System.Runtime.Serialization;
using PrireNor.Defs;

namespace Prirenor.LDAP.ExceptionManagement
{
    [Serializable]
    public class LDAPException : BaseApplicationException
    {
        public LDAPException()
            : base()
        {
            Prefix = EPrefix.LDAP;
        }

        public LDAPException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.LDAP;
        }

        public LDAPException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.LDAP;
        }

        protected LDAPException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.LDAP;
        }
    }
}
