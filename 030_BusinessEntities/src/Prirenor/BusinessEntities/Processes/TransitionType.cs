namespace Prirenor.BusinessEntities.Processes
{
	/// <summary>
	/// Defines the type of path.
	/// </summary>
	public enum TransitionType
	{
		/// <summary>
		/// Normal Path: This is a normal transition, when the begin 
		/// point ends, the flowback to the next step.
		/// </summary>
		Normal = 1,

		/// <summary>
		/// Exception Path: This is an exception transaction. It represents 
		/// an alternative path or error operation.
		/// </summary>
		Exception = 2,

		/// <summary>
		/// Compensation Path: This is a trasnsition used at compensation transasction.
		/// He is an alternativa path to execute when the task Compensation end.
		/// </summary>
		Compensation = 3,

		/// <summary>
		/// Cancelation Path: This is a transaction used at cancelation.
		/// It represents an alternative path to executes when a Cancel 
		/// task ends.
		/// </summary>
		Cancellation = 4,

		/// <summary>
		/// SubprocessException Path: This is a transaction used when a subprocess
		/// ends. It represents an alternative path to executes when 
		/// subproceess ends.
		/// </summary>
		SubprocessException = 5,

		/// <summary>
		/// Relation Path: This is an optional path and represents a relantionship between two tasks (without well definned sense).
		/// </summary>
		Relation = 6,

		/// <summary>
		/// Event Path: This is a boundary timer transition, when the timer ends the flow go to the next task.
		/// </summary>
		TimerEvent = 7,

		/// <summary>
		/// Boundary Event Path: This is generic reference to the transition with boundary event.
		/// </summary>
		Event = 8,

		/// <summary>
		/// Message event transaction, also associated to a transaction with a message event (for start, catch or throw)
		/// </summary>
		MessageEvent = 9,

		/// <summary>
		/// Signal event transaction, also associated to a transaction with a signal event (for start, catch or throw)
		/// </summary>
		SignalEvent = 10
	}
}
