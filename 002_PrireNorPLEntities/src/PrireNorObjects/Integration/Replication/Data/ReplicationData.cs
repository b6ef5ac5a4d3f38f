using System;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Replication.Data
{
	/// <summary>
	/// Represents replication run data
	/// </summary>
	[Table("BARepData", TableContentType.Data)]
	public abstract class ReplicationData
	{
		#region Persistent Properties

		/// <summary>
		/// Replication in Data
		/// </summary>
		[Column("idRepData", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idRepData
		{
			// Identity key of a BARepData row.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the replication.
		/// </summary>
		/// <value>
		/// The replication.
		/// </value>
		[Column("idReplication", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract PrireNor.PL.Entities.PrireNorObjects.Integration.Replication.ReplicationConfiguration idReplication
		{
			// Required link to the replication configuration this run data belongs to.
			get;
			set;
		}

		/// <summary>
        /// Next Run Time 
		/// </summary>
		[Column("repNextRunTime")]
		public abstract DateTime? repNextRunTime
		{
			// Nullable; no next run time is recorded while the value is null.
			get;
			set;
		}
		#endregion Persistent Properties

	}
}
