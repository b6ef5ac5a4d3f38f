/*
 * Thin exception type that adds no fields: both constructors forward to BusinessPolicyException,
 * the first with an error code and message, the second rebuilding the base state from serialized
 * data.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Prirenor.BusinessEntities.Rules.Policies.Exceptions
{
    [Serializable]
    public class BusinessPolicyCantLoadException : BusinessPolicyException
    {
        public BusinessPolicyCantLoadException(PoliciesBaseApplicationException.ENumberError idError, string message)
            : base(idError,message)
        {

        }
        public BusinessPolicyCantLoadException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {


        }
    }
}
