using System;
using System.Runtime.Serialization;

namespace PrireNor.BusinessEntities.Rules.Policies.Exceptions
{
    /// <summary>
    /// Business policy exception
    /// </summary>
    [Serializable()]
    public class BusinessPolicyException : PoliciesBaseApplicationException
    {
        #region Constructors

        /// <summary>
        /// BusinessPolicyException Constructor
        /// </summary>
		/// <param name="idError">Business Policy Exception id error</param>
        /// <param name="message">Business Entity Exception message</param>
        public BusinessPolicyException (ENumberError idError, string message) : base (idError, message) {}
		
        /// <summary>
        /// <para>BusinessPolicyException Constructor</para>
        /// </summary> 
		/// <param name="idError">Business Policy Exception id error</param>
		/// <param name="message">Business Policy Exception message </param>
		/// <param name="innerException">Error Exception inner the exception</param>
        public BusinessPolicyException (ENumberError idError, string message, Exception innerException) : base(idError, message, innerException) {}

        /// <summary>
        /// <para>BusinessPolicyException Constructor</para>
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        public BusinessPolicyException (SerializationInfo info, StreamingContext context) : base(info,context) {}

        #endregion
    }
}
