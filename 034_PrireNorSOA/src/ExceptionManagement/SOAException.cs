using System;
using System.Runtime.Serialization;
using PrireNor.Defs;
namespace PrireNor.SOA.ExceptionManagement
{
    /// <summary>
    /// Exception raised by the SOA API.
    /// </summary>
    [Serializable]
    public class SOAException : BaseApplicationException
    {
        #region Constructor

        /// <summary>
        /// Constructor by default
        /// </summary>
        public SOAException()
        {
            // Every constructor without a Prefix argument tags the error as belonging to the SOA
            // API.
            this.Prefix = BaseApplicationException.EPrefix.SOA;
        }

        /// <summary>
        /// Constructor with a parameter
        /// </summary>
        /// <param name="idError">Enum type number error</param>
        /// <param name="message">user´s error message</param>
        public SOAException(ENumberError idError, String message)
            : base(idError, message)
        {
            this.Prefix = BaseApplicationException.EPrefix.SOA;
        }

        /// <summary>
        /// Constructor with a exception
        /// </summary>
        /// <param name="idError">Enum type number error</param>
        /// <param name="message">user´s error message</param>
        /// <param name="inner">this excepction result</param>
        public SOAException(ENumberError idError, String message, Exception inner)
            : base(idError, message, inner)
        {
            this.Prefix = BaseApplicationException.EPrefix.SOA;
        }

        /// <summary>
        /// Protected constructor with the serialize params
        /// </summary>
        /// <param name="info">Serialize object</param>
        /// <param name="context">Stream context data</param>
        protected SOAException(SerializationInfo info,
        StreamingContext context)
            : base(info, context)
        {
            // This runs after the base deserialisation, so Prefix is always SoaApi here, whatever
            // value was serialised.
            this.Prefix = BaseApplicationException.EPrefix.SOA;
        }

        /// <summary>
        /// Constructor with the Prefix param
        /// </summary>
        /// <param name="Prefix">Indicates the segment which the error belongs</param>
        public SOAException(ENumberError idError,
                            String message,
                            BaseApplicationException.EPrefix Prefix)
            : base(idError, message)
        {
            // Lets a caller attribute the error to another segment instead of the SOA API.
            this.Prefix = Prefix;
        }

        /// <summary>
        /// Constructor with the Prefix param
        /// </summary>
        /// <param name="Prefix">Indicates the segment which the error belongs</param>
        public SOAException(ENumberError idError, String message,
            System.Exception inner,
            BaseApplicationException.EPrefix Prefix)
            : base(idError, message, inner)
        {
            this.Prefix = Prefix;
        }

        #endregion

        /// <summary>
        /// Matches the exact runtime type only, so subclasses do not match. Calling GetType on a
        /// null inner throws NullReferenceException.
        /// </summary>
        private static bool isCurrentException(Exception inner, Type exceptionToManage)
        {
            return exceptionToManage == inner.GetType();
        }
    }
}
