/*
 * Gives a closed work item its own exception type, so callers can catch it apart from other
 * BaseApplicationException errors. Every constructor passes straight through to the base.
 */
using PrireNor.Defs;
using System;
using System.Runtime.Serialization;

namespace PrireNor.Web.Interfaces.Integration.Exception
{
    public class ClosedWorkItemException : BaseApplicationException
    {
        public ClosedWorkItemException()
        {
        }

        public ClosedWorkItemException(ENumberError idError, string message)
            : base(idError, message)
        {
        }

        public ClosedWorkItemException(ENumberError idError, string message, System.Exception inner)
            : base(idError, message, inner)
        {
        }

        /// <summary>
        /// Runtime serialization uses this constructor to rebuild the exception from
        /// SerializationInfo.
        /// </summary>
        protected ClosedWorkItemException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
