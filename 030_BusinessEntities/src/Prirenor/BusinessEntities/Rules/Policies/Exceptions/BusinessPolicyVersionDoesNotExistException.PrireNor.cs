using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace PrireNor.BusinessEntities.Rules.Policies.Exceptions
{
    /// <summary>
    /// Business policy version not found exception
    /// </summary>
    [Serializable]
    public class BusinessPolicyVersionDoesNotExistException : BusinessPolicyException
    {
        #region Attributes
        /// <summary>
        /// This records the policy whose version lookup failed. It appears only on this exception
        /// and not in the message.
        /// </summary>
        private int idPolicy;
        private int idPolicyVersion;
        #endregion

        #region Public Properties

        /// <summary>
        /// Id of the policy to which the version belongs
        /// </summary>
        public int IdPolicy
        {
            get {return idPolicy;}
        }
        
        /// <summary>
        /// Id of the policy version that was not found
        /// </summary>
        public int IdPolicyVersion
        {
            get {return idPolicyVersion;}
        }
        #endregion

        /// <summary>
        /// <para>BusinessPolicyVersionDoesNotExistException Constructor</para>
        /// </summary>
		/// <param name="idPolicy">Policy ID</param>
		/// <param name="idPolicyVersion">Version of the data policy</param>
        public BusinessPolicyVersionDoesNotExistException(int idPolicy, int idPolicyVersion) : base(PrireNor.BusinessEntities.Rules.Policies.Exceptions.PoliciesBaseApplicationException.ENumberError.e120," The version number does not belong to the given policy id")
        {
            // The code is always e120. The message text starts with a leading space, which appears
            // as-is in Message.
            this.idPolicy = idPolicy;
            this.idPolicyVersion = idPolicyVersion;
        }

        /// <summary>
        /// <para>BusinessPolicyVersionDoesNotExistException Constructor</para>
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        protected BusinessPolicyVersionDoesNotExistException(SerializationInfo info, StreamingContext context) : base(info, context) 
        {
            // These keys mirror GetObjectData. An entry missing from the stream throws during
            // deserialization.
            idPolicy = info.GetInt32("idPolicy");
            idPolicyVersion = info.GetInt32("idPolicyVersion");
        }


        /// <summary>
        /// Serializes the exception
        /// </summary>
        /// <param name="info">Serialized object</param>
        /// <param name="context">Streaming context</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("idPolicy", idPolicy, typeof(int));
            info.AddValue("idPolicyVersion", idPolicyVersion, typeof(int));
            // The base call writes the environment fields and the stack trace, which its own
            // constructor reads back.
            base.GetObjectData(info, context);
        }
    }
}
