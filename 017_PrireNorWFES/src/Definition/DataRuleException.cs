using System;
using System.Runtime.Serialization;

using PrireNor.Defs;

namespace PrireNor.WFES.Definition
{
    /// <summary>
    /// Errors of the case data rules (the case number among them). Its codes are passed on as
    /// BaseApplicationException codes.
    /// </summary>
    [Serializable]
    public class DataRuleException : BaseApplicationException
    {
        /// <summary>
        /// Codes of the case data rule errors.
        /// </summary>
        public new enum ENumberError
        {
            CASE_NUMBER_TOO_LARGE
        }

        public DataRuleException()
        {
            Prefix = EPrefix.WFES;
        }

        public DataRuleException(ENumberError idError, string message)
            : base((BaseApplicationException.ENumberError)idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        protected DataRuleException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }
}
