using System;
using System.Runtime.Serialization;
using PrireNor.Defs;

namespace PrireNor.Rules.ExceptionManagement
{
    /// <summary>
    /// Rule errors default to the ShortUser prefix in every constructor except the one that takes
    /// an explicit prefix.
    /// </summary>
    [Serializable()]
    public class RuleException : BaseApplicationException
    {
        // Definitions
        private string m_sRule = string.Empty;

        /// <summary>
        /// Accesor to get and set the Rule name
        /// </summary>
        public string SRule
        {
            get { return this.m_sRule; }
            set { this.m_sRule = value; }
        }

        /// <summary>
        /// Constructor: Default
        /// </summary>
        public RuleException()
        {
            Prefix = EPrefix.Rules;
            // Only the default constructor sets error code 116. The other constructors leave the
            // code to the base class from idError.
            codError = 116;
        }

        /// <summary>
        /// Constructor: Custom with Id. Error and description
        /// </summary>
        /// <param name="idError">Id. error</param>
        /// <param name="message">Description</param>
        public RuleException(ENumberError idError, string message) : base(idError, message)
        {
            Prefix = EPrefix.Rules;
        }

        /// <summary>
        /// Constructor: Custom with Id. Error, description and inner exception
        /// </summary>
        /// <param name="idError">Id Error</param>
        /// <param name="message">Description</param>
        /// <param name="inner">Inner Exception</param>
        public RuleException(ENumberError idError, string message, Exception inner) : base(idError, message, inner) 
        {
            Prefix = EPrefix.Rules;
        }

        /// <summary>
        /// Constructor: Custom with Id. Error, description, rule and inner exception
        /// </summary>
        public RuleException(ENumberError idError, string message, Exception inner, string sRule) : base(idError, message, inner)
        {
            // The rule name defaults to an empty string, never null, unless a caller passes null
            // here or to SRule.
            this.m_sRule = sRule;
            Prefix = EPrefix.Rules;
        }

        /// <summary>
        /// This is the only constructor that does not force ShortUser. The parameter hides the
        /// property, hence this.Prefix.
        /// </summary>
        public RuleException(ENumberError idError, string message, Exception inner, string sRule, EPrefix Prefix)
            : base(idError, message, inner)
        {
            this.m_sRule = sRule;
            this.Prefix = Prefix;
        }

        protected RuleException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The prefix is reset after deserialization, so a prefix set through the five-argument
            // constructor is not kept across serialization.
            Prefix = EPrefix.Rules;
        }
    }
 }
