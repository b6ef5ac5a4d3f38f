using System;
using System.Runtime.Serialization;



namespace PrireNor.Defs
{
    /// <summary>
    /// Summary description for BaseException.
    /// </summary>
    [Serializable()]
    public class BaseException : Exception
    {
        #region Local Variables

        /// <summary>
        /// Like the application exception's prefix, set by callers after construction; unset it
        /// holds 0, which is no EPrefix member.
        /// </summary>
        public BaseApplicationException.EPrefix Prefix;

        /// <summary>
        /// Unlike BaseApplicationException, no machine or identity data is recorded and the
        /// deserialization constructor restores nothing of this code, so it reads 0 after a round
        /// trip.
        /// </summary>
        private int CodError;

        #endregion

        #region Properties

        /// <summary>
        /// Si se desea utilizar un error ya realizado habilite esta propiedad
        /// </summary>
        public int codError
        {
            set
            {
                CodError = value;
            }
            get
            {
                return CodError;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for the class.
        /// </summary>
        public BaseException()
            : base()
        {

        }

        /// <summary>
        /// Constructor for prirenor exceptions
        /// </summary>
        /// <param name="idError">Unique code for this particular error</param>
        /// <param name="message">Message for this error</param>
        public BaseException(BaseApplicationException.ENumberError idError, string message)
            : base(message)
        {
            // Stored as the enum's int value, for example e118 becomes 118.
            this.CodError = Convert.ToInt32(idError);

        }

        /// <summary>
        /// Constructor for prirenor exceptions with Inner exceptions
        /// </summary>
        /// <param name="idError">Unique code for this particular error</param>
        /// <param name="message">Message for this error</param>
        /// <param name="inner">Inner exception</param>
        public BaseException(BaseApplicationException.ENumberError idError, string message, Exception inner)
            : base(message, inner)
        {
            this.CodError = Convert.ToInt32(idError);
        }

        protected BaseException(SerializationInfo info,
                               StreamingContext context) :
                               base(info, context)
        {

        }
        #endregion
        /// <summary>
        /// Exact-type match only, and throws on a null inner; it is private and not called in this
        /// class.
        /// </summary>
        private static Boolean isCurrentException(Exception inner, Type exceptionToManage)
        {
            if (exceptionToManage == inner.GetType())
                return true;
            else
                return false;
        }

    }

}
