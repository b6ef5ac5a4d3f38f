using System;

namespace PrireNor.PM.BusinessEntities.Exceptions
{
    /// <summary>
    /// Distribuion type not valid for the action
    /// </summary>
    [Serializable()]
    public class InvalidDistributionType : ApplicationException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public InvalidDistributionType()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Exception message</param>
        public InvalidDistributionType(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="innerException">Inner exception</param>
        public InvalidDistributionType(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
