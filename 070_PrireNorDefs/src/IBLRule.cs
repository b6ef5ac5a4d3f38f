using System;

namespace PrireNor.Defs
{
	/// <summary>
	/// Provides BL operations for vocabularies
	/// </summary>
	public interface IBLRule
	{
		// Execution
		/// <summary>
		/// Executes a rule based on an id
		/// </summary>
		/// <param name="idRule">rule id</param>
		/// <param name="idEnt">entity id</param>
		/// <param name="oSurrogateKey">surrogate key object</param>
		/// <param name="Credential">credential to use</param>
		/// <returns>the result of the rule evaluation (null if there is an error)</returns>
		object evalRule(Guid idRule, int idEnt, object oSurrogateKey, object Credential);

		/// <summary>
		/// Executes a formula boolean to evaluate and event action with two parameters
		/// </summary>
		/// <param name="sFormula">formula to execute</param>
		/// <param name="idEnt">entity id</param>
		/// <param name="oSurrogateKey">surrogate key object</param>
		/// <param name="Credential">credential to use</param>
		/// <returns>the result of the rule evaluation (null if there is an error)</returns>
		object evalRule(string sFormula, int idEnt, object oSurrogateKey, object Credential);
		
		/// <summary>
		/// let the engine check if new rules should be added
		/// </summary>
		void createRuleAssembly();
	}
}
