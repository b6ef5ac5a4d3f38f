using System;
using PrireNor.Cache;
using PrireNor.Defs.BAEnvironment;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.ComponentLibrary{
	/// <summary>
	/// Provides general operations to use at business rule execution.  For example, methods
	/// to:
	///		1) Create a library loader (CLibraryLoader) to load rule assembly in the memory
	///	    2) Invoke class methods to execute the rules.
	/// </summary>
	public class CRuleContext 
	{
        private const string PROCESS_RULE_METHOD_NAME = "processRule";
        private const string PROCESS_RULE_WITH_REFERENCE_METHOD_NAME = "processRuleWithReference";
        private static readonly IBusinessEnvironmentService BusinessEnvironmentService = ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>.Service;

        #region Methods
        /// <summary>
		/// Creates a new CLibraryLoader object and adds it to the NotRemovableCache cache
		/// so that it can be reused by other operations.
		/// </summary>
		/// <returns>The library loader to load rule assemblies.</returns>
		public static CLibraryLoader createLibraryLoader() 
		{
			// Create the library loader
			CLibraryLoader oLibraryLoader = new CLibraryLoader(BusinessEnvironmentService);
            // Every lookup reads the loader from key "LBL"/"0"; the key pair here must match them,
            // or a new loader is built on every call. Add runs on each rebuild, so concurrent
            // first calls may each create a loader.
            CCacheManager.GlobalCache.Add("LBL", "0", oLibraryLoader);

			// return the library loader.
			return oLibraryLoader;
		} // createLibraryLoader.

		/// <summary>
		/// Executes a library function with the rule string as parameter.
		/// </summary>
		/// <param name="sRule">rule to be processed</param>
		/// <param name="parameters">rule parameters</param>
		/// <param name="sLibraryFunction">function to be executed in the library</param>
		/// <returns>the object returned by rule evaluator</returns>
        public static object processRule(string sRule, object[] parameters, string sLibraryFunction, bool bCallByMethodName)
		{
			// The loader is shared through the not-removable cache rather than a static field, so
			// all rule calls reuse one instance until that cache is cleared.
			CLibraryLoader oLibraryLoader = (CLibraryLoader) CCacheManager.GlobalCache.GetData("LBL", "0");

			// check if library loader is null.  this could happend if the cache is empty.
			if (oLibraryLoader == null)
			{
				oLibraryLoader = createLibraryLoader();
			} // if

            // A null array and an empty array mean different things: null runs the function with
            // only the rule string, while an empty array skips execution entirely.
            if (parameters == null)
            {
                return oLibraryLoader.exec(sLibraryFunction, new Object[] { sRule });
            }
            else if (parameters.Length < 1)
            {
                // An empty parameter array returns null without calling the loader, so callers
                // cannot tell this apart from a rule that evaluated to null.
                return null;
            }
            else
            {
                // adiciona el sRule(la actual regla a ejecutar) al paramatros array.
                object[] parametersForExec = new object[parameters.Length + 1];
                // The rule string always goes first, followed by the caller's parameters in their
                // original order; for two parameters {a, b} the call receives {sRule, a, b}.
                parametersForExec[0] = sRule;
                for (int i = 0; i < parameters.Length; i++)
                {
                    parametersForExec[i + 1] = parameters[i];
                }

                // With false the function name is resolved as an alias-qualified moniker; with
                // true it is looked up by method name only.
                if (!bCallByMethodName)
                {
                    // ejecucion por moniker alias (asssembly_alias.MethodName)
                    return oLibraryLoader.exec(sLibraryFunction, parametersForExec);
                }
                else
                {

                    // ejecucion por nombre
                    return oLibraryLoader.execMethodByName(sLibraryFunction, parametersForExec);
                }
            }			
		} // processRule

        /// <summary>
        /// This method determines which library function to execute depending on whether parameters are given.
        /// </summary>
        /// <param name="sRule">rule to be processed</param>
        /// <param name="parameters">rule parameters</param>
        /// <returns>the object returned by rule evaluator</returns>
        public static object processRule(string sRule, object[] parameters)
        {
            // The function name is chosen from null versus non-null only, so an empty array
            // selects the reference variant and then returns null from the overload below.
            string sLibraryFunction = (parameters == null) ? PROCESS_RULE_METHOD_NAME : PROCESS_RULE_WITH_REFERENCE_METHOD_NAME;
            // Moniker-style execution is always used here, never execution by method name.
            return processRule(sRule, parameters, sLibraryFunction, false);
        }

		/// <summary>
		/// Executes processRule method with the rule string as parameter.
		/// </summary>
		/// <param name="sRule">rule to be processed</param>
		/// <returns>the object returned by rule evaluator</returns>
		public static object processRule(string sRule) 
		{
            // This overload ignores any parameters and always calls the processRule function with
            // the rule string alone.
            CLibraryLoader oLibraryLoader = (CLibraryLoader)CCacheManager.GlobalCache.GetData("LBL", "0");
			
			// check if library loader is null.  this could happend if the cache is empty.
			if (oLibraryLoader == null) 
			{
				oLibraryLoader = createLibraryLoader();
			} // if

			// exec the rule(syntax and it names).
            return oLibraryLoader.exec(PROCESS_RULE_METHOD_NAME, new Object[] { sRule });
		} // processRule

		/// <summary>
		/// Executes evalRule operation in the BARuleEvaluator(it could be a C# or VB.NET evaluator).
		/// </summary>
		/// <param name="sRule">Rule string</param>
		/// <param name="parameters">Array of object</param>
		/// <returns>Object (the return type is not clear)</returns>
		public static object evalRule(string sRule, object[] parameters) 
		{
            CLibraryLoader oLibraryLoader = (CLibraryLoader)CCacheManager.GlobalCache.GetData("LBL", "0");
			
			// check if library loader is null.  this could happend if the cache is empty.
			if (oLibraryLoader == null) 
			{
				oLibraryLoader = createLibraryLoader();
			} // if

			// check what kind of exec to call
			if (parameters == null)
			{

				// With no parameters the call carries only the rule string.
				return oLibraryLoader.exec("evalRule", new Object[]{sRule});
			} // if
			else if (parameters.Length < 1) 
			{
				// An empty parameter array returns null without evaluating the rule, matching
				// processRule.
				return null;
			}
			else 
			{
				// Only the first parameter is forwarded; any further elements of the array are
				// dropped.
				return oLibraryLoader.exec("evalRuleWithReference", new Object[]{sRule , parameters[0]});
			}
		} // evalRule

		/// <summary>
		/// Executes evalRule operation in the BARuleEvaluator based on a rule string (sRule).  This means that 
		/// a BARuleEvaluator (C# or VB.NET) instance evalRule method will be invocked
		/// </summary>
		/// <param name="sRule">rule string</param>
		/// <returns>Object</returns>
		public static object evalRule(string sRule) 
		{
            CLibraryLoader oLibraryLoader = (CLibraryLoader)CCacheManager.GlobalCache.GetData("LBL", "0");

			// check if library loader is null.  this could happend if the cache is empty.
			if (oLibraryLoader == null) 
			{
				oLibraryLoader = createLibraryLoader();
			} // if
			// execute the rule
			return oLibraryLoader.exec("evalRule", new Object[]{sRule});
		}

		/// <summary>
		/// Executes a rule from a library using the family and the name of the 
		/// rule to identify it.
		/// </summary>
		/// <param name="ruleFamily">Rule family</param>
		/// <param name="ruleName">Rule name</param>
		/// <param name="oParams">Parameters</param>
		/// <returns>Object</returns>
		public static object evalLibraryRule(string ruleFamily, string ruleName,  
			object[] oParams)
		{
			// The parameters go to the loader unchanged, with no null or empty handling here,
			// unlike processRule and evalRule.
			CLibraryLoader oLibraryLoader = (CLibraryLoader) CCacheManager.GlobalCache.GetData("LBL", "0");

			// check if library loader is null.  this could happend if the cache is empty.
			if (oLibraryLoader == null) 
			{
				oLibraryLoader = createLibraryLoader();
			} // if
			// execute the rule
			return oLibraryLoader.execLibraryRule(ruleFamily, ruleName, oParams);
		}
		#endregion
	}
}
