/*
 * Exception for a policy looked up by id or by name: it stores whichever key was given, fixes the
 * error code and message for that kind of lookup, and sets Prefix to Defs. GetObjectData and the
 * protected constructor carry both keys with the base's serialized fields.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Prirenor.BusinessEntities.Rules.Policies.Exceptions
{
    [Serializable]
    public class BusinessPolicyDoesNotExistException : BusinessPolicyException
    {
        private int idPolicy;
        private string policyName;

        public int IdPolicy
        {
            get { return this.idPolicy; }
        }

        public  string PolicyName
        {
            get { return this.policyName; }
        }

        /// <summary>
        /// The base receives e118 and a fixed message; only idPolicy is stored, so PolicyName stays
        /// null with this constructor.
        /// </summary>
        public BusinessPolicyDoesNotExistException(PoliciesBaseApplicationException.ENumberError idError,int idPolicy)
            : base(PoliciesBaseApplicationException.ENumberError.e118, "The given policy id does not exist in prirenor")
        {
            this.idPolicy = idPolicy;
            this.Prefix = PoliciesBaseApplicationException.EPrefix.Defs;
        }

        /// <summary>
        /// Mirrors the id overload: the base receives e119, and only policyName is stored, leaving
        /// IdPolicy at 0.
        /// </summary>
        public BusinessPolicyDoesNotExistException(PoliciesBaseApplicationException.ENumberError idError, string policyName)
            : base(PoliciesBaseApplicationException.ENumberError.e119, "The given policy name does not exist in prirenor")
        {
            this.policyName = policyName;
            this.Prefix = PoliciesBaseApplicationException.EPrefix.Defs;
        }

        protected BusinessPolicyDoesNotExistException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            // Keys match the ones written in GetObjectData. Prefix is set again here, as in the
            // other constructors.
            this.idPolicy = info.GetInt32("idPolicy");
            this.policyName = info.GetString("policyName");
            this.Prefix = PoliciesBaseApplicationException.EPrefix.Defs;
        }

        /// <summary>
        /// Adds this type's keys and then calls the base, which adds its own; SerializationInfo
        /// throws on a duplicate name, so these keys must stay distinct from the base's.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("idPolicy", this.idPolicy, typeof(int));
            info.AddValue("policyName", this.policyName, typeof(string));
            base.GetObjectData(info, context);
        }
    }
}
