/*
 * Declares a task type with only an empty constructor, so all its behaviour comes from CTask.
 */
using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.Rules;

using PrireNor.EntityManager;
using PrireNor.EntityManager.ClassGenerator;
using PrireNor.ContentManager;
using PrireNor.Authentication;

using Prirenor.Trace;

namespace PrireNor.WFES
{
    public class CRuleTask : CTask
	{
		#region Constructor | Constructores

		public CRuleTask() 
		{
		}
		#endregion		
	}
}
