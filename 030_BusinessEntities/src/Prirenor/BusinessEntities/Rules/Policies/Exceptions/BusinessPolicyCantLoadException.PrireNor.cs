using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace PrireNor.BusinessEntities.Rules.Policies.Exceptions
{
    /// <summary>
    /// Business policy can not be loaded exception
    /// </summary>
    [Serializable]
    public class BusinessPolicyCantLoadException : BusinessPolicyException
    {
        
        /// <summary>
        /// <para>BusinessPolicyCantLoadException Constructor</para>
        /// </summary>
		/// <param name="idError">Business Policy Exception id error</param>
        /// <param name="message">Business Entity Exception message</param>
        public BusinessPolicyCantLoadException (ENumberError idError, string message) : base(idError, message) {}

        /// <summary>
        /// <para>BusinessPolicyCantLoadException Constructor</para>
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        public BusinessPolicyCantLoadException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
