namespace Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType
{
	/// <summary>
	/// Possible options for the Process Tracking log type. Contains the event subtype.
	/// </summary>
	public enum ProcessTracking
	{
		/// <summary>
		/// Implicit numbering from None as 0; append to keep stored values stable.
		/// </summary>
		None,
		Assignee,
		Reassign,
		Cancel,
		Candidate,
		BestCandidate,
		ProcessWithoutAssignations,
		Activator,
		ReleaseActivity,
		// 017's CLogger: a finished task and the applicants/redirectors/escalators of an assignation; appended (implicit numbers).
		TaskFinished,
		TaskAssignmentApplicants,
		TaskAssignmentRedirectors,
		TaskAssignmentEscalations
	}
}
