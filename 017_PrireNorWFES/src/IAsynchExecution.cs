namespace PrireNor.WFES
{
	/// <summary>
	/// Enumerable for asynch execution
	/// </summary>
	public enum EAsynchExecutionType
	{
		AsynchWorkitem = 1,
		CasesCreation = 2,
		SubProcessCreation = 3
	}

	/// <summary>
	/// Interface for asynchronous execution classes
	/// </summary>
	internal interface IAsynchExecution
	{
		// Methods
		void execute(CAsynchExecution asychVO, CProcess process, ExecutionContext context);
	}
}
