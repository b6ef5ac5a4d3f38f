/*
 * Sits between PoliciesBaseApplicationException and the policy exceptions and passes every
 * argument unchanged to the base; the code-and-message constructors make the base store the code
 * as an int and capture environment details.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Prirenor.BusinessEntities.Rules.Policies.Exceptions
{
    /// <summary>
    /// Exceptions generated at Application runtime.
    /// </summary>
    [Serializable]
    public class BusinessPolicyException : PoliciesBaseApplicationException
    {

        public BusinessPolicyException(PoliciesBaseApplicationException.ENumberError idError, string message)
            : base(idError, message)
        {

        }
        /// <summary>
        /// Keeps the causing exception as InnerException together with the code and message.
        /// </summary>
        public BusinessPolicyException(PoliciesBaseApplicationException.ENumberError idError, string message, Exception innerException)
            : base(idError,message,innerException)
        {

        }
        public BusinessPolicyException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {


        }

    }
}
