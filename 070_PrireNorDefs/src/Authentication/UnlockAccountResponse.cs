namespace PrireNor.Defs.Authentication
{
    /// <summary>
    /// Class that contains the result of the execution of the unlock account method
    /// </summary>
    public class UnlockAccountResponse
    {
        #region Fields

        /// <summary>
        /// Whether the account was unlocked or not
        /// </summary>
        private bool _unlocked;

        /// <summary>
        /// status that will be returned
        /// </summary>
        private string _status;

        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="UnlockAccountResponse"/> class.
        /// </summary>
        /// <param name="unlocked">if set to <c>true</c> [unlocked].</param>
        /// <param name="status">The status.</param>
        public UnlockAccountResponse(bool unlocked, string status)
        {
            // Both values stay settable after construction, and the status may be null.
            this._unlocked = unlocked;
            this._status = status;
        }

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether [unlocked].
        /// </summary>
        /// <value>
        /// <c>true</c> if [unlocked]; otherwise, <c>false</c>.
        /// </value>
        public bool Unlocked
        {
            get
            {
                return this._unlocked;
            }

            set
            {
                this._unlocked = value;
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
