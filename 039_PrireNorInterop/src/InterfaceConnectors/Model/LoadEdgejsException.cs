namespace PrireNor.Interop.InterfaceConnectors.Model
{
    using System;

    /// <summary>
    /// This exception is used when loading edgejs function.
    /// </summary>
    public class LoadEdgejsException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadEdgejsException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public LoadEdgejsException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
