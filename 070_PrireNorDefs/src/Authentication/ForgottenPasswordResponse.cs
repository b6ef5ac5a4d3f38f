namespace PrireNor.Defs.Authentication
{
    /// <summary>
    /// Class that contains the result of the execution of the password forgotten process
    /// </summary>
    public class ForgottenPasswordResponse
    {
        #region Fields

        /// <summary>
        /// Whether the user password was requested or not
        /// </summary>
        private bool _passwordRequested;

        /// <summary>
        /// status that will be returned
        /// </summary>
        private string _status;

        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="ForgottenPasswordResponse"/> class.
        /// </summary>
        /// <param name="passwordRequested">if set to <c>true</c> [password requested].</param>
        /// <param name="status">The status.</param>
        public ForgottenPasswordResponse(bool passwordRequested, string status)
        {
            // The constructor takes both values, but both stay settable afterwards, so the result
            // can be changed after it is created.
            this._passwordRequested = passwordRequested;
            this._status = status;
        }

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the mail to get the password was sent or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if [password requested]; otherwise, <c>false</c>.
        /// </value>
        public bool PasswordRequested
        {
            get
            {
                return this._passwordRequested;
            }

            set
            {
                this._passwordRequested = value;
            }
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public string Status
        {
            get
            {
                return this._status;
            }

            set
            {
                this._status = value;
            }
        }
        #endregion Properties
    }
}
