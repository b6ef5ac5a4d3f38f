using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.Rules;

namespace PrireNor.WFES
{
	/// <summary>
	/// Option task that always follows every outgoing transition, with no condition checked here.
	/// </summary>
	public class COptionTask : CTask
	{
		#region Constructors | Constructores

		public COptionTask() : base() { }

		#endregion

		#region Event's methods | Métodos de Eventos

		/// <summary>
		/// When a new instance reaches an OPTION TASK this method evaluates if the condition is fullfilled
		/// </summary>
		/// <param name="tskEvt">Task event</param>
		/// <param name="workItem">Workitem</param>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			workItem.Process.doTransitions(workItem, workItem.Task.Transitions);
		}

		#endregion		
	}
}
