using System;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.ExceptionHandling
{
    /// <summary>
    /// Exception generated when there is an error in dependency
    /// </summary>
    public class ImportException : Exception
    {
        /// <summary>
        /// Fixed at construction, so the error type cannot change while the exception propagates.
        /// </summary>
        private readonly DependenciesErrorType _dependenciesErrorType;
        /// <summary>
        /// Gets the exception type.
        /// </summary>
        /// <value>The exception type.</value>
        public DependenciesErrorType DependenciesErrorType
        {
            get { return _dependenciesErrorType; }
        }

        /// <summary>
        /// Unlike the error type, this can be replaced after construction, for example to fill in
        /// text for display.
        /// </summary>
        private string _detailedMessage;

        /// <summary>
        /// Gets or sets the full message that you need to set in view.
        /// </summary>
        /// <value>
        /// The detailed message.
        /// </value>
        public string DetailedMessage
        {
            get { return _detailedMessage; }
            set { _detailedMessage = value; }
        }

        /// <summary>
        /// Exception generated when there is an error in dependency.
        /// </summary>
        /// <param name="dependenciesErrorType">type of dependency error.</param>
        /// <param name="message">The error message.</param>
        /// <param name="ex">The ex.</param>
        /// <param name="detailedMessage">The detailedMessage.</param>
        public ImportException(DependenciesErrorType dependenciesErrorType, string message, Exception ex = null, string detailedMessage = null)
            : base(message, ex)
        {
            // With the optional arguments omitted, the inner exception and the detailed message
            // are both null.
            _dependenciesErrorType = dependenciesErrorType;
            _detailedMessage = detailedMessage;
        }
    }
}
