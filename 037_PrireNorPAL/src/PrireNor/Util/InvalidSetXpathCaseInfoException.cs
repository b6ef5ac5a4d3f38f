using System;
using PrireNor.Defs;

namespace PrireNor.Util
{
    /// <summary>
    /// Exception to indicate when the type of data received for a particular xpath does not match
    /// the type of data expected for that same xpath
    /// </summary>
    public class InvalidSetXpathCaseInfoException : BaseException
    {
        public InvalidSetXpathCaseInfoException()
            : base()
        {
        }

        /// <summary>
        /// The error number and message are handed to BaseException; Xpath and Value must be set
        /// afterwards by the thrower.
        /// </summary>
        public InvalidSetXpathCaseInfoException(BaseApplicationException.ENumberError idError, string message)
            : base(idError, message)
        { }

        public InvalidSetXpathCaseInfoException(BaseApplicationException.ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        { }

        /// <summary>
        /// Gets or sets invalid seted xpath
        /// </summary>
        public string Xpath
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets seted value
        /// </summary>
        public object Value
        {
            get;
            set;
        }
    }
}
