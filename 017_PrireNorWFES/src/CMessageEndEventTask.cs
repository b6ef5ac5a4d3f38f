using System;

using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.Authentication;
using PrireNor.WFES.Messaging;

namespace PrireNor.WFES
{
    /// <summary>
    /// End event that sends its message, closes the workitem and ends the process when no split
    /// tokens are left.
    /// </summary>
    public class CMessageEndEventTask:CMessageEventTask
    {
        #region Constructors | Constructores

        public CMessageEndEventTask()
            : base() 
        {
        }
		#endregion
        #region Event's methods | Métodos de Eventos

		/// <summary>
		/// Transfers to workitem transfer, transitions, and notification ofassigned tasks
		/// </summary>
		/// <param name="tskEvtType">Type of event that triggered the transaction</param>
		/// <param name="workItem">Workitem to transfer</param>
        public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            // The message goes out before the workitem closes, so a send failure leaves it open.
            CSendTask.SendMessage(workItem, iTaskMessageId, iTransitionMessageId, sCaseIdXPath);

            //Close Workitem
            CTerminateTask.closeWorkItem(workItem);

            //Is the last token
			object numberTokens = null;
			numberTokens = PrireNor.Cache.CCacheManager.OperationCache.GetData("AST", workItem.Process.Id.ToString());

			// A missing counter means no split ran, so it is handled like a count of zero or less.
			if(numberTokens == null || (numberTokens != null && Convert.ToInt32(numberTokens) <= 0))
			{
                CTokenCollectorTask.terminateProcessIfNoMoreTokens(workItem, false);
			}

        }

		#endregion
	}
}
