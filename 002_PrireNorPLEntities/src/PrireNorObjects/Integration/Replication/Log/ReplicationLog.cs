using System;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Replication.Log
{
	/// <summary>
	/// Represents a Replicaiton log
	/// </summary>
	[Table("BARepLog", TableContentType.Log)]
	public abstract class ReplicationLog
	{
		#region Persistent Properties

		/// <summary>
        /// Gets or sets the id replication log.
		/// </summary>
        /// <value>
        /// The id replication log.
        /// </value>
		[Column("idRepLog", CanBeNull = false)]
		[TypeColumn("Id")]
        public abstract int idRepLog
		{
			// Identity key of a BARepLog row.
			get;
			set;
		}

		/// <summary>
		/// Replication Configuration
		/// </summary>
		[Column("idReplication", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Integration.Replication.ReplicationConfiguration idReplication
		{
			get;
			set;
		}
		
		/// <summary>
		/// Execution Date replication activity
		/// </summary>
		[Column("repExecutionDate", CanBeNull = false)]
		public abstract DateTime repExecutionDate
		{
			// Required; this column is not nullable, unlike the next-run time in the run data.
			get;
			set;
		}

		/// <summary>
		/// Execution result replication action
		/// </summary>
		[Column("repExecutionResult", CanBeNull = false)]
		public abstract bool repExecutionResult
		{
			// Required result flag for each logged execution.
			get;
			set;
		}
		/// <summary>
		/// Execution Message replication activity
		/// </summary>
		[Column("repExecutionMessage")]
		public abstract string repExecutionMessage
		{
			// Optional column, so a null message is allowed whatever the result.
			get;
			set;
		}
		
		#endregion Persistent Properties
	}
}
