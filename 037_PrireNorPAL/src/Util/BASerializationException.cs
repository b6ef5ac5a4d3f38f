namespace PrireNor.PAL.Util
{
    /// <summary>
    /// Implementation of the BASerializationException
    /// </summary>
    public class BASerializationException : BAException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BASerializationException"/> class.
        /// </summary>
        public BASerializationException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BASerializationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public BASerializationException(string message): base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BASerializationException"/> class.
        /// </summary>
        /// <param name="cause">The cause.</param>
        public BASerializationException(System.Exception cause): base(cause)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BASerializationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="cause">The cause.</param>
        public BASerializationException(string message, System.Exception cause) : base(message, cause)
        {
        }
    }
}
