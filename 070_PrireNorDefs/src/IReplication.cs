using System;

using Prirenor.Metadata.Scheduler.Replication;

namespace PrireNor.Defs
{
	/// <summary>
	/// Define the contract of all replication classes
	/// </summary>
	public interface IReplication
	{
		/// <summary>
		/// Gets the job
		/// </summary>
		Job Job
		{
			// Scheduler job behind this replication.
			get;
		}

		/// <summary>
		/// Gets the next run time
		/// </summary>
		DateTime NextRunTime
		{
			// Time of the next scheduled run.
			get;
		}
	}
}
