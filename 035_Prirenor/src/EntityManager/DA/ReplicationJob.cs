/*
 * Pairs a replication Job with its next run time; IdJob is copied from job.Id.Value once, at
 * construction, and does not follow later changes to Job.
 */
using System;
using Prirenor.Metadata.Scheduler.Replication;

namespace PrireNor.EntityManager.DA
{
	public class ReplicationJob
	{
		public Guid IdJob { get; set; }
		public DateTime NextRunTime { get; set; }

		public Prirenor.Metadata.Scheduler.Replication.Job Job { get; set; }

		public ReplicationJob(Job job, DateTime nextRun)
		{
			NextRunTime = nextRun;
			Job = job;
			IdJob = job.Id.Value;
		}
	}
}
