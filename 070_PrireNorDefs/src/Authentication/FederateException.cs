namespace PrireNor.Defs.Authentication
{
    using System;

    /// <summary>
    /// Class that define an Action Exception
    /// </summary>
    public abstract class FederateException : Exception
    {
        /// <summary>
        /// The errors
        /// </summary>
        private int _codError;

        /// <summary>
        /// Backing field for ParamError. It may hold null, but the getter replaces null with an
        /// empty string on first read.
        /// </summary>
        private string _paramError;

        /// <summary>
        /// Method that returns an instance of AuthErrorResponse
        /// </summary>
        /// <returns></returns>
        public abstract AuthErrorResponse GetAuthErrorResponse();

        /// <summary>
        /// Gets the errorLog.
        /// </summary>
        /// <value>
        /// The errors.
        /// </value>
        public int CodError
        {
            // The code is set only by the constructors and cannot change afterwards.
            get
            {
                return this._codError;
            }
        }

        /// <summary>
        /// Gets or sets the param error.
        /// </summary>
        /// <value>
        /// The param error.
        /// </value>
        public string ParamError
        {
            get
            {
                // The getter never returns null. Setting null and reading back gives "", and that
                // "" is written into the field, so later reads see it too.
                if(this._paramError == null)
                {
                    this._paramError = string.Empty;
                }

                return this._paramError;
            }

            set
            {
                this._paramError = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FederateException" /> class.
        /// </summary>
        /// <param name="codError">the errorLog codeID</param>
        public FederateException(int codError)
            : base()
        {
            // Subclasses must pass a code; there is no constructor without one.
            this._codError = codError;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FederateException" /> class.
        /// </summary>
        /// <param name="codError">the error codeID</param>
        /// <param name="message">Exception message</param>
        public FederateException(int codError, string message)
            : base(message)
        {
            this._codError = codError;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FederateException" /> class.
        /// </summary>
        /// <param name="codError">The error codeID</param>
        /// <param name="message">Exception message</param>
        /// <param name="innerException">the reference to the inner exception that is the cause of this exception.</param>
        public FederateException(int codError, string message, Exception innerException)
            : base(message, innerException)
        {
            this._codError = codError;
        }
    }
}
