namespace PrireNor.Defs.Authentication
{
    using System.Collections.Generic;
    using Prirenor.MD.Services.Forms;
    using Prirenor.Metadata.Security.Authentication.Multiple;

    /// <summary>
    /// Class that defines auth
    /// </summary>
    public class AuthenticationOptions
    {
        /// <summary>
        /// Gets the active.
        /// </summary>
        /// <value>
        /// The active.
        /// </value>
        public EAuthenticationType Active { get; private set; }

        /// <summary>
        /// Gets the type of the active subtype.
        /// </summary>
        /// <value>
        /// The type of the active subtype.
        /// </value>
        public EAuthenticationSubType ActiveSubtype { get; private set; }

        /// <summary>
        /// Gets the methods.
        /// </summary>
        /// <value>
        /// The methods.
        /// </value>
        public List<AuthenticationMethod> Methods { get; private set; }

        /// <summary>
        /// Gets the multiple authenticators.
        /// </summary>
        /// <value>
        /// The multiple authenticators.
        /// </value>
        public List<Authenticator> MultipleMethods { get; private set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationOptions"/> class.
        /// </summary>
        /// <param name="active">The active.</param>
        /// <param name="activeSubtype">The active subtype.</param>
        /// <param name="methods">The methods.</param>
        public AuthenticationOptions(EAuthenticationType active, EAuthenticationSubType activeSubtype, List<AuthenticationMethod> methods)
        {
            // The list is kept by reference, not copied, so later changes by the caller show
            // through Methods. This constructor leaves MultipleMethods null.
            this.Methods = methods;
            this.Active = active;
            this.ActiveSubtype = activeSubtype;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationOptions"/> class.
        /// </summary>
        /// <param name="active">The active.</param>
        /// <param name="activeSubtype">The active subtype.</param>
        /// <param name="methods">The methods.</param>
        /// <param name="multipleMethods">The multiple methods.</param>
        public AuthenticationOptions(EAuthenticationType active, EAuthenticationSubType activeSubtype, List<AuthenticationMethod> methods, 
            List<Authenticator> multipleMethods)
        {
            // Both lists are stored as given, with no null check or copy. Methods and
            // MultipleMethods can be null if passed null.
            this.Methods = methods;
            this.Active = active;
            this.ActiveSubtype = activeSubtype;
            this.MultipleMethods = multipleMethods;
        }
    }
}
