/*
 * Exception type whose constructors each tag the instance with the EntityManager prefix unless the
 * caller passes a prefix of its own. The error number, message and inner exception go to
 * BaseApplicationException unchanged. Each constructor sets Prefix only after the base constructor
 * has run.
 */
using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
    /// <summary>
    /// Summary description for CEntityManagerException.
    /// </summary>
    [Serializable]
    public class CEntityManagerException : BaseApplicationException
    {
        public CEntityManagerException()
        {
            this.Prefix = BaseApplicationException.EPrefix.EntityManager;
        }

        public CEntityManagerException(BaseApplicationException.ENumberError idError, string sMessage)
            : base(idError, sMessage)
        {
            this.Prefix = BaseApplicationException.EPrefix.EntityManager;
        }

        public CEntityManagerException(BaseApplicationException.ENumberError idError, string sMessage, Exception inner)
            : base(idError, sMessage, inner)
        {
            this.Prefix = BaseApplicationException.EPrefix.EntityManager;
        }

        /// <summary>
        /// The overloads that take a prefix store the given value instead of EntityManager.
        /// </summary>
        public CEntityManagerException(BaseApplicationException.ENumberError idError, string sMessage, BaseApplicationException.EPrefix Prefix)
            : base(idError, sMessage)
        {
            this.Prefix = Prefix;
        }

        public CEntityManagerException(BaseApplicationException.ENumberError idError, string sMessage, Exception inner, BaseApplicationException.EPrefix Prefix)
            : base(idError, sMessage, inner)
        {
            this.Prefix = Prefix;
        }

        /// <summary>
        /// This assignment runs after the base has restored the serialized state, so a deserialized
        /// instance reports EntityManager whatever prefix was serialized.
        /// </summary>
        protected CEntityManagerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            this.Prefix = BaseApplicationException.EPrefix.EntityManager;
        }
    }
}
