using System;

namespace PrireNor.Commons.Exceptions
{
    /// <summary>
    /// Enumeration that indicates the
    /// Types of error
    /// </summary>
    [Flags]
    public enum ErrorType
    {
        /// <summary>
        /// Flags enum: Log and Message can be combined, and None (zero) means neither applies.
        /// </summary>
        None = 0,

        /// <summary>
        /// Error that only indicates it must be logged
        /// </summary>
        Log = 1,

        /// <summary>
        /// Error that must be shown to the user
        /// </summary>
        Message = 2
    }
}
