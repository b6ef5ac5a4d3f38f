namespace PrireNor.Defs.Authentication
{
    using System;

    /// <summary>
    /// Class that defines the Credentials used to generate the authentication token
    /// </summary>
    public class CredentialsFromUser
    {
        #region Fields

        /// <summary>
        /// User credential fields
        /// </summary>
        private string _domain;

        /// <summary>
        /// The _user name
        /// </summary>
        private string _userName;

        /// <summary>
        /// The _password
        /// </summary>
        private string _password;

        /// <summary>
        /// The _login option
        /// </summary>
        private string _loginOption;

        /// <summary>
        /// The _host ip
        /// </summary>
        private string _hostIp;

        /// <summary>
        /// The _access token
        /// </summary>
        private string _accessToken;

        /// <summary>
        /// The _guid user
        /// </summary>
        private Guid _guidUser;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether [ignore remote user].
        /// </summary>
        /// <value>
        /// <c>true</c> if [ignore remote user]; otherwise, <c>false</c>.
        /// </value>
        public bool IgnoreRemoteUser { get; set; }

        /// <summary>
        /// Gets or sets the guid user.
        /// </summary>
        /// <value>
        /// The guid user.
        /// </value>
        public Guid GuidUser
        {
            // An instance that is never assigned holds Guid.Empty, not null, so callers cannot
            // tell "no user" apart from an empty guid.
            get
            {
                return this._guidUser;
            }

            set
            {
                this._guidUser = value;
            }
        }

        /// <summary>
        /// Gets or sets the user identity.
        /// </summary>
        /// <value>
        /// The user identity.
        /// </value>
        public string UserIdentity { get; set; }

        /// <summary>
        /// Gets or sets the assertion id (for third part authentications)
        /// </summary>
        public string AssertionId { get; set; }

        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        /// <value>
        /// The domain.
        /// </value>
        public string Domain
        {
            get
            {
                return this._domain;
            }

            set
            {
                this._domain = value;
                // Surrounding whitespace is trimmed on assignment, so " corp " is stored as
                // "corp". Null stays null and is not turned into an empty string.
                if(this._domain != null)
                {
                    this._domain = this._domain.Trim();
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName
        {
            get
            {
                return this._userName;
            }

            set
            {
                this._userName = value;
                // User names are trimmed the same way, so " jdoe " and "jdoe" are stored
                // identically. Any lookup should assume the trimmed form.
                if(this._userName != null)
                {
                    this._userName = this._userName.Trim();
                }
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password
        {
            get
            {
                return this._password;
            }

            set
            {
                this._password = value;
                // Passwords are trimmed too: "  abc " is stored as "abc". A password whose real
                // value starts or ends with spaces is therefore compared without them.
                if(this._password != null)
                {
                    this._password = this._password.Trim();
                }
            }
        }

        /// <summary>
        /// Gets or sets the login option.
        /// </summary>
        /// <value>
        /// The login option.
        /// </value>
        public string LoginOption
        {
            get
            {
                return this._loginOption;
            }

            set
            {
                this._loginOption = value;
                // Trimming here means a login option that is only whitespace becomes an empty
                // string, not null.
                if(this._loginOption != null)
                {
                    this._loginOption = this._loginOption.Trim();
                }
            }
        }

        /// <summary>
        /// Gets or sets the host ip.
        /// </summary>
        /// <value>
        /// The host ip.
        /// </value>
        public string HostIp
        {
            get
            {
                return this._hostIp;
            }

            set
            {
                this._hostIp = value;
                // Only trimmed, not validated; any string is accepted as the host address.
                if(this._hostIp != null)
                {
                    this._hostIp = this._hostIp.Trim();
                }
            }
        }

        /// <summary>
        /// Gets or sets the access token.
        /// </summary>
        /// <value>
        /// The access token.
        /// </value>
        public string AccessToken
        {
            get
            {
                return this._accessToken;
            }

            set
            {
                this._accessToken = value;
                // Tokens are trimmed, so stray whitespace or line breaks around a pasted token are
                // dropped before use.
                if(this._accessToken != null)
                {
                    this._accessToken = this._accessToken.Trim();
                }
            }
        }
        #endregion Properties
    }
}
