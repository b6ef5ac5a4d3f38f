/*
 * Exception for a failed user authentication, carrying the user name, the domain and a fixed
 * source text on top of BaseApplicationException. Each constructor fills these fields and sets
 * Prefix. The serialization constructor and GetObjectData carry the three fields across
 * serialization under the keys source, user and domain.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace PrireNor.Defs {
    /// <summary>
    /// Defines a new type of Exception. It's used to indicate
    /// when there is a problem in the Authentication process
    /// </summary>
    [Serializable()]
    public class UserAuthenticationException : BaseApplicationException {
        /// <summary>
        /// Empty by default, but the constructors overwrite them with caller values. SAMAccount
        /// reads sDomain.Length, so it throws when a null domain was given.
        /// </summary>
        private string sSource = string.Empty;

        private string sUser = string.Empty;

        private string sDomain = string.Empty;

        public virtual string SAMAccount {
            get {
                if (sDomain.Length != 0)
                    return sDomain + "\\" + sUser;
                else
                    return sUser;
            }
        }

        public virtual string User {
            get { return sUser; }
        }

        public virtual string Domain {
            get { return sDomain; }
        }

        /// <summary>
        /// Gets source error.
        /// </summary>
        /// <value>Source error.</value>
        public override string Source {
            // Replaces the base Source with the fixed text set by the constructors or restored
            // from serialization data.
            get { return sSource; }
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="idError">Id that identifies this exception</param>
        /// <param name="sDomain">Domain</param>
        /// <param name="sUsername">User name</param>
        public UserAuthenticationException(ENumberError idError, string sDomain, string sUsername)
            : base(idError, "The user could not be authenticated.") {
            // This constructor uses a fixed message and sets Prefix to Defs, unlike the other
            // constructors.
            sSource = @"Authentication Manager";
            sUser = sUsername;
            this.sDomain = sDomain;
            Prefix = EPrefix.Defs; 
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="idError">Id that identifies this exception</param>
        /// <param name="sMessage">Additional error message</param>
        public UserAuthenticationException(
            ENumberError idError, string sDomain, string sUsername, string sMessage)
            : base(idError, sMessage) {
            sSource = @"Authentication Manager";
            sUser = sUsername;
            this.sDomain = sDomain;
            // Sets Prefix to Authentication. A subclass such as InvalidPasswordPoliciesException
            // may replace it after this runs.
            Prefix = EPrefix.Authentication;
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="idError">Id that identifies this exception</param>
        /// <param name="sMessage">Additional error message</param>
        /// <param name="paramError">Parameters to add to the messages</param>
        public UserAuthenticationException(
            ENumberError idError,
            string sDomain,
            string sUsername,
            string sMessage,
            string paramError)
            : base(idError, sMessage, paramError) {
            // paramError is passed on to the base constructor together with the message.
            sSource = @"Authentication Manager";
            sUser = sUsername;
            this.sDomain = sDomain;
            Prefix = EPrefix.Authentication;
        }

        #region Serialization Support
        /// <summary>
        /// Initializes a new instance of the UserAuthenticationException class.
        /// Support serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected UserAuthenticationException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            // Reads the keys written by GetObjectData, so both must use the same names. Prefix is
            // not read back and is set to Authentication whatever it was before.
            sSource = info.GetString("source");
            sUser = info.GetString("user");
            sDomain = info.GetString("domain");
            Prefix = EPrefix.Authentication;
        }

        /// <summary>
        /// Get object data for serialize this exception
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Serialization context</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        override public void GetObjectData(SerializationInfo info, StreamingContext context) {
            // Writes this class's three fields before the base data, and under code access
            // security it demands serialization formatter permission from callers.
            info.AddValue("source", sSource, typeof(string));
            info.AddValue("user", sUser, typeof(string));
            info.AddValue("domain", sDomain, typeof(string));

            base.GetObjectData(info, context);
        }
        #endregion
    }
}
