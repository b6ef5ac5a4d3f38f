/*
 * Thread worker whose logic passes its process and asynchronous execution record to the workflow
 * manager's doAsynchExecution, with the flag set to true.
 */
using System;
using System.Threading;
using System.Net.Mail;

namespace PrireNor.WFES.WFE
{
	[Obsolete("don't forget to erase me ASAP")]
	class CAsynchCasesCreatorThread : CAsynchExecutionThread
	{
		public CAsynchCasesCreatorThread(ManualResetEvent manualResetEvent, CWorkflowManager wfManager, CProcess process, CAsynchExecution asynchExecution) : base(manualResetEvent, wfManager, process, asynchExecution)
		{
		}


		protected override void executeLogic() 
		{  
			wfManager.doAsynchExecution(process, asynchExecution, true);
		}
	}
}
