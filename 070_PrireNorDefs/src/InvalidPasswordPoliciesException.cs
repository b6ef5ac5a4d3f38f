/*
 * Raises an authentication failure for a password that breaks a policy. It records which policy
 * failed and hands the same readable text back to the caller through the ref message.
 */
using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs {
    [Serializable()]
    public class InvalidPasswordPoliciesException : UserAuthenticationException {
        readonly EInvalidPolicy _invalidPolicy;
        public EInvalidPolicy InvalidPolicy {
            get {
                return _invalidPolicy;
            }
        }

        public InvalidPasswordPoliciesException(
            string domain,
            string username,
            EInvalidPolicy invalidPolicy,
            ref string message)
            : base(ENumberError.e453, domain, username, "Invalid Password Policies: " + InvalidPolicyMessage.Get(invalidPolicy)) {
            message = "Invalid Password Policies: " + InvalidPolicyMessage.Get(invalidPolicy);
            _invalidPolicy = invalidPolicy;
            // Runs after the base constructor, so it replaces the Authentication prefix that
            // constructor sets with Defs.
            this.Prefix = EPrefix.Defs;
        }

        protected InvalidPasswordPoliciesException(SerializationInfo info, StreamingContext context, EInvalidPolicy invalidPolicy)
            : base(info, context) {
            // The policy comes from the caller rather than from the serialization data.
            _invalidPolicy = invalidPolicy;
            this.Prefix = EPrefix.Defs;
        }
    }
}
