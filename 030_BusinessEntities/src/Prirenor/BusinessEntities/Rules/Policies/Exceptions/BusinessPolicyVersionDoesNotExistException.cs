/*
 * Exception for a version id that does not belong to a policy: it stores both ids and always
 * raises e120 with a fixed message. Prefix is not assigned here, so it keeps the base's default
 * unless deserialization restores a stored value.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Prirenor.BusinessEntities.Rules.Policies.Exceptions
{
    /// <summary>
    /// It carries the [Serializable] attribute and overrides GetObjectData, so the runtime
    /// serializers accept it.
    /// </summary>
    [Serializable]
    public class BusinessPolicyVersionDoesNotExistException : BusinessPolicyException
    {
        private int idPolicy;
        private int idPolicyVersion;

        public int IdPolicy
        {
            get { return this.idPolicy; }
        }

        public int IdPolicyVersion
        {
            get { return this.idPolicyVersion; }
        }

        public BusinessPolicyVersionDoesNotExistException(int idPolicy, int idPolicyVersion):
            base(PoliciesBaseApplicationException.ENumberError.e120," The version number does not belong to the given policy id")
        {
            this.idPolicy = idPolicy;
            this.idPolicyVersion = idPolicyVersion;
        }

        /// <summary>
        /// Reads both ids by the keys GetObjectData wrote; the base constructor has already
        /// restored the shared fields.
        /// </summary>
        protected BusinessPolicyVersionDoesNotExistException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            this.idPolicy = info.GetInt32("idPolicy");
            this.idPolicyVersion = info.GetInt32("idPolicyVersion");
        }

        /// <summary>
        /// Writes both ids first and then lets the base add its fields, so these key names must
        /// differ from the base's.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("idPolicy", this.idPolicy, typeof(int));
            info.AddValue("idPolicyVersion", this.idPolicyVersion, typeof(int));
            base.GetObjectData(info, context);
        }
    }
}
