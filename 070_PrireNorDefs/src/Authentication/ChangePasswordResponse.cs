namespace PrireNor.Defs.Authentication
{
    /// <summary>
    /// Class that contains the result of the execution of the change password method.
    /// </summary>
    public class ChangePasswordResponse
    {
        #region Fields

        /// <summary>
        /// Whether the password was changed or not
        /// </summary>
        private bool _passwordChanged;

        /// <summary>
        /// status that will be returned
        /// </summary>
        private string _status;

        /// <summary>
        /// The _param
        /// </summary>
        private string _param;
        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePasswordResponse"/> class.
        /// </summary>
        public ChangePasswordResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePasswordResponse"/> class.
        /// </summary>
        /// <param name="passwordChanged">if set to <c>true</c> [password changed].</param>
        /// <param name="status">The status.</param>
        public ChangePasswordResponse(bool passwordChanged, string status)
        {
            // Param is left null by this constructor.
            this._passwordChanged = passwordChanged;
            this._status = status;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePasswordResponse"/> class.
        /// </summary>
        /// <param name="passwordChanged">if set to <c>true</c> [password changed].</param>
        /// <param name="status">The status.</param>
        /// <param name="param">The param.</param>
        public ChangePasswordResponse(bool passwordChanged, string status, string param)
        {
            // All three values remain settable after construction.
            this._passwordChanged = passwordChanged;
            this._status = status;
            this._param = param;
        }

        #region Properties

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

        /// <summary>
        /// Gets or sets a value indicating whether [password changed].
        /// </summary>
        /// <value>
        /// <c>true</c> if [password changed]; otherwise, <c>false</c>.
        /// </value>
        public bool PasswordChanged
        {
            get
            {
                return this._passwordChanged;
            }

            set
            {
                this._passwordChanged = value;
            }
        }

        /// <summary>
        /// Gets or sets the param.
        /// </summary>
        /// <value>
        /// The param.
        /// </value>
        public string Param
        {
            get
            {
                return this._param;
            }

            set
            {
                this._param = value;
            }
        }
        #endregion Properties
    }
}
