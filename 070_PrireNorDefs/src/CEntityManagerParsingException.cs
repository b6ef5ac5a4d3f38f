/*
 * Parsing exception that adds no state of its own. Each constructor forwards to
 * CEntityManagerException, so the prefix becomes EntityManager except through the overload that
 * takes an explicit prefix.
 */
using PrireNor.Defs;
using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
    /// <summary>
    /// Summary description for CEntityManagerParsingException.
    /// </summary>
    [Serializable]
    public class CEntityManagerParsingException : CEntityManagerException
    {
        #region Constructors
        /// <summary>
        /// This implicitly calls the base parameterless constructor, which still sets the
        /// EntityManager prefix.
        /// </summary>
        public CEntityManagerParsingException() { }

        public CEntityManagerParsingException(BaseApplicationException.ENumberError idError, string sMessage)
            : base(idError, sMessage) { }

        public CEntityManagerParsingException(BaseApplicationException.ENumberError idError, string sMessage, Exception inner)
            : base(idError, sMessage, inner) { }

        protected CEntityManagerParsingException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// The prefix passed here replaces the EntityManager default.
        /// </summary>
        public CEntityManagerParsingException(BaseApplicationException.ENumberError idError, string message, BaseApplicationException.EPrefix Prefix)
            : base(idError, message, Prefix)
        {
        }
        #endregion
    }
}
