using System;

using System.Reflection;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for RuleExpression.
	/// </summary>
	public class RuleExpression: AbstractXPathExpression
	{
		/// <summary>
		/// The rules assembly is loaded by name through reflection, so this project has no
		/// compile-time reference to it.
		/// </summary>
		static Assembly assemblyRules = Assembly.Load("PrireNor.Rules");
		static Type ruleEngineType = assemblyRules.GetType("PrireNor.Rules.CRuleEngine");

		private string _rule;
		private object _context;
		private string _xpathContext;

        /// <summary>
        /// When set, this replaces the reflective rule engine call during evaluation.
        /// </summary>
        internal static Func<object, string, string, object> EvalOverride{ get; set; }

		/// <summary>
		/// Calls a rule with the context as argument
		/// </summary>
		/// <param name="context"></param>
		/// <param name="rule"></param>
		/// <param name="xpathContext"></param>
		public RuleExpression(object context, string rule, string xpathContext)
		{		
			_context = context;
			_xpathContext = xpathContext;
			_rule=rule;
			_rule=XPathUtil.removeQuotes(rule);
		}

		/// <summary>
		/// Calls the method in the PrireNor.Rules.dll from here all is separeted from PrireNor.Rules.dll 
		/// </summary>
		/// <param name="obj">Instance of CRuleEngine</param>
		/// <param name="method">Method to execute</param>
		/// <param name="parameters">Parameters of the method current to execute</param>
		/// <returns>Rule encapsulated in the PrireNor.Rules.dll</returns>
		private object callMethod(object obj, string method, object[] parameters)
		{
            return callMethod(obj.GetType(), obj, method, parameters);
		}

        private static object callMethod(Type type, object obj, string method, object[] parameters)
        {
            // The overload is chosen from the runtime types of the arguments, so no argument may
            // be null.
            Type[] tParams = new Type[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                tParams[i] = parameters[i].GetType();
            }

            return type.GetMethod(method, tParams).Invoke(obj, parameters);
        }

		/// <summary>
		/// Executes the rule from XPath
		/// </summary>
		/// <returns></returns>
		public override object eval()
		{
            if (EvalOverride != null) {
                return EvalOverride(_context, _rule, _xpathContext);
            }
			
			// The rule text must parse as a Guid. A new engine instance is created on every
			// evaluation.
			return this.callMethod(Activator.CreateInstance(ruleEngineType), "ProcessRuleForXPathableContext", new object[] {new Guid(_rule), _context, _xpathContext});
		}

	}
}
