/*
 * A user-interaction task with no overrides of its own, only a parameterless constructor.
 */
using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.Authentication;
using PrireNor.EntityManager;
using PrireNor.Rules;

namespace PrireNor.WFES
{
    public class CManualTask : CUserInteractionTask
	{
		#region Constructors | Constructores

        public CManualTask() : base() { }
		#endregion

	}
}
