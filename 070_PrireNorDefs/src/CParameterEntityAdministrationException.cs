/*
 * Exception that mirrors CEntityManagerException constructor by constructor but derives directly
 * from BaseApplicationException. Handlers that catch CEntityManagerException therefore do not
 * receive it, even though it carries the same EntityManager prefix by default. Only the overloads
 * that take a prefix argument store a different one.
 */
using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
    /// <summary>
    /// Summary description for CParameterEntityAdministrationException.
    /// </summary>
    [Serializable]
    public class CParameterEntityAdministrationException : BaseApplicationException
    {
        public CParameterEntityAdministrationException()
        {
            this.Prefix = BaseApplicationException.EPrefix.EntityManager;
        }

        public CParameterEntityAdministrationException(BaseApplicationException.ENumberError idError, string sMessage)
            : base(idError, sMessage)
        {
            this.Prefix = BaseApplicationException.EPrefix.EntityManager;
        }

        public CParameterEntityAdministrationException(BaseApplicationException.ENumberError idError, string sMessage, Exception inner)
            : base(idError, sMessage, inner)
        {
            this.Prefix = BaseApplicationException.EPrefix.EntityManager;
        }

        /// <summary>
        /// The given prefix is stored in place of the EntityManager default; the inner exception is
        /// omitted in this overload.
        /// </summary>
        public CParameterEntityAdministrationException(BaseApplicationException.ENumberError idError, string sMessage, BaseApplicationException.EPrefix Prefix)
            : base(idError, sMessage)
        {
            this.Prefix = Prefix;
        }

        public CParameterEntityAdministrationException(BaseApplicationException.ENumberError idError, string sMessage, Exception inner, BaseApplicationException.EPrefix Prefix)
            : base(idError, sMessage, inner)
        {
            this.Prefix = Prefix;
        }

        /// <summary>
        /// Prefix is reassigned after the base restores the serialized state, so a deserialized
        /// instance always reports EntityManager.
        /// </summary>
        protected CParameterEntityAdministrationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.Prefix = BaseApplicationException.EPrefix.EntityManager;
        }
    }
}
