namespace PrireNor.Defs
{
	/// <summary>
	/// Enumerates the operations over a 
	/// LOG
	/// </summary>
	public enum LogOperation : int
	{
		/// <summary>Operation Write</summary>
		Write=1,
		/// <summary>Operation Delete</summary>
		Delete=2
	};

	/// <summary>
	/// Enumerates the log states
	/// </summary>
	public enum LogState : int
	{
		/// <summary>Created</summary>
		Created=1,
		/// <summary>Writed</summary>
		Writed=2,
		/// <summary>Commited</summary>
		Commited=3
	};

	/// <summary>
	/// Enumerates all log type
	/// </summary>
	public enum LogType : int
	{
		// Enumerated LOG types
		/// <summary>A log transition</summary>
		TRANSITION_LOG = 1,
		/// <summary>A WorkItem state changed log</summary>
		WORKITEM_STATE_LOG = 2,
		/// <summary>A case state change</summary>
		CASE_STATE_LOG = 3,
		/// <summary>Log de EntidadLogCls</summary>
		ENTITY_LOG = 4,
		/// <summary>A Logg Rule</summary>
		RULE_LOG = 5,
		/// <summary>A Log WorkItemAssingation</summary>
		ASSIGNATION_LOG = 6,
		/// <summary>A ReAssigation logg</summary>
		REASSIGN_LOG = 7,
		/// <summary>ALog atribute</summary>
		ATTRIB_LOG = 8,
		/// <summary>Log for a job post operation</summary>
		JOBLOG = 9,
		/// <summary>Log for a authentication operation</summary>
		AUTHENTICATION_LOG = 10,
		/// <summary>Replication log</summary>
		REPLICATION_LOG = 11,
		/// <summary>A log for a Fact execution</summary>
		FACT_LOG = 12,
		/// <summary>Log for schedule service</summary>
		SCHEDULE_LOG = 13,
        /// <summary>Log for users access</summary>
        USERACCESS_LOG = 14,
        /// <summary>Log for user access to WIN Authentication Case Cache</summary>
        CASE_LOG = 15
	};
}
