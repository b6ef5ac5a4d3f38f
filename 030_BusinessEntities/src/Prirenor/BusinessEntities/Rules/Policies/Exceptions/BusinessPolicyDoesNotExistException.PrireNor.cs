using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace PrireNor.BusinessEntities.Rules.Policies.Exceptions
{
    /// <summary>
    /// Business policy not found exception
    /// </summary>
    [Serializable]
    public class BusinessPolicyDoesNotExistException : BusinessPolicyException
    {
        #region Attributes
        /// <summary>
        /// This is set only by the int constructor. After the string constructor it stays 0.
        /// </summary>
        private int idPolicy;
        /// <summary>
        /// This is set only by the string constructor. After the int constructor it stays null.
        /// </summary>
        private string policyName;
        #endregion

        #region Public Properties
        /// <summary>
        /// Id of the policy that was not found
        /// </summary>
        public int IdPolicy
        {
            get {return idPolicy;}
        }
        
        /// <summary>
        /// Name of the policy that was not found
        /// </summary>
        public string PolicyName
        {
            get {return policyName;}
        }
        #endregion
        
        /// <summary>
        /// <para>BusinessPolicyDoesNotExistException Constructor</para>
        /// </summary>
		/// <param name="idError">Id error</param>
		/// <param name="idPolicy">Policy data ID</param>
        public BusinessPolicyDoesNotExistException (ENumberError idError, int idPolicy) : base(ENumberError.e118, "The given policy id does not exist in prirenor")
        {
            // The idError argument is ignored. This constructor always reports e118 with its fixed
            // message.
            this.idPolicy = idPolicy;
            // Prefix is reassigned in every constructor, including the serialization one.
            this.Prefix = EPrefix.Defs;
        }

        /// <summary>
        /// <para>BusinessPolicyDoesNotExistException Constructor</para>
        /// </summary>
		/// <param name="idError">Error Id</param>
		/// <param name="policyName">Policy data name</param>
        public BusinessPolicyDoesNotExistException (ENumberError idError,string  policyName) : base(ENumberError.e119,"The given policy name does not exist in prirenor")
        {
            // The idError argument is ignored here too. The code is always e119.
            this.policyName = policyName;
            this.Prefix = EPrefix.Defs;
        }

        /// <summary>
        /// <para>BusinessPolicyDoesNotExistException Constructor</para>
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        protected BusinessPolicyDoesNotExistException(SerializationInfo info, StreamingContext context) : base(info, context) 
        {
            idPolicy = info.GetInt32("idPolicy");
            policyName = info.GetString("policyName");
            // Prefix is set as in the other constructors; the base restores codError.
            this.Prefix = EPrefix.Defs;
        }


        /// <summary>
        /// Serializes the exception
        /// </summary>
        /// <param name="info">Serialized object</param>
        /// <param name="context">Streaming context</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These keys must match those read in the serialization constructor. policyName may be
            // null, and that is stored as null.
            info.AddValue("idPolicy", this.idPolicy, typeof(int));
            info.AddValue("policyName", this.policyName, typeof(string));
            base.GetObjectData(info, context);
        }
    }
}
