/*
 * Exception type for the organization component, tagged by prefix so the base class can tell where
 * the error came from. Every constructor sets Prefix to EPrefix.Organization, except the two that
 * take an explicit Prefix argument; those keep the value the caller passes in.
 */
using System;
using System.Runtime.Serialization;
using PrireNor.Defs;
using PrireNor.Log;

namespace PrireNor.Organization
{
    /// <summary>
    /// Exception raised by the organization component
    /// </summary>
    [Serializable]
    public class COrganizationException : BaseApplicationException
    {
        public COrganizationException() : base()
        {
            this.Prefix = EPrefix.Organization;
        }

        public COrganizationException(BaseApplicationException.ENumberError idError, string sMessage)
            : base(idError, sMessage)
        {
            this.Prefix = EPrefix.Organization;
        }

        public COrganizationException(BaseApplicationException.ENumberError idError, string sMessage, Exception inner)
            : base(idError, sMessage, inner)
        {
            this.Prefix = EPrefix.Organization;
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, then overwrites Prefix with Organization.
        /// Any prefix that was stored in the serialized form is not kept.
        /// </summary>
        protected COrganizationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.Prefix = EPrefix.Organization;
        }

        /// <summary>
        /// Lets the caller raise an organization exception under another component's prefix; the
        /// default Organization prefix is not applied here.
        /// </summary>
        public COrganizationException(BaseApplicationException.ENumberError idError, string message, BaseApplicationException.EPrefix Prefix)
            : base(idError, message)
        {
            this.Prefix = Prefix;
        }

        public COrganizationException(BaseApplicationException.ENumberError idError, string message, Exception inner, BaseApplicationException.EPrefix Prefix)
            : base(idError, message, inner)
        {
            this.Prefix = Prefix;
        }
    }
}
