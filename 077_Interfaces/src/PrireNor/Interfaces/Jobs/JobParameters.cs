/*
 * Immutable job description whose equality and hashing come from the LanguageExt Record base. One
 * constructor covers jobs without a creator, case or work item. The other attaches those along
 * with a background job id.
 */
using System;
using Prirenor.UtilCommon.Scheduler.Enum;
using LanguageExt;


namespace Prirenor.Interfaces.Jobs
{
	public class JobParameters : LanguageExt.Record<JobParameters>
	{
		public readonly string Name;
		public readonly string Description;
		public readonly JobType JobType;
		public readonly DateTime CreationDate;
		public readonly bool JobEnabled;
		public readonly Option<int> IdCreatorUser;
		public readonly Option<int> CaseId;
		public readonly Option<long> IdWorkitem;
		public readonly Option<DateTime> NextRunTime;
		public readonly string BackgroundJobId;

		public JobParameters(
			string name, 
			string description, 
			JobType jobType, 
			DateTime creationDate, 
			bool jobEnabled,
			DateTime? nextRunTime = null)
		{
			Name = name;
			Description = description;
			JobType = jobType;
			CreationDate = creationDate;
			JobEnabled = jobEnabled;
			// Creator, case and work item stay None in this constructor, and BackgroundJobId is
			// left null.
			IdCreatorUser = Option<int>.None;
			CaseId = Option<int>.None;
			IdWorkitem = Option<long>.None;
			// A null nextRunTime becomes None; otherwise the cast applies Option's implicit
			// conversion and yields Some of the value.
			NextRunTime = nextRunTime.HasValue ? (Option<DateTime>)nextRunTime.Value : Option<DateTime>.None;
		}

		public JobParameters(
			string name, 
			string description, 
			JobType jobType, 
			DateTime creationDate, 
			bool jobEnabled,
			Option<int> idCreatorUser, 
			int caseId, 
			long? idWorkitem = null,
			DateTime? nextRunTime = null,
			string backgroundJobId = null)
		{
			Name = name;
			Description = description;
			JobType = jobType;
			CreationDate = creationDate;
			JobEnabled = jobEnabled;
			IdCreatorUser = idCreatorUser;
			// caseId is a plain int, so this constructor always produces Some, never None, for
			// CaseId.
			CaseId = caseId;
			IdWorkitem = idWorkitem.HasValue ? (Option<long>)idWorkitem.Value : Option<long>.None;
			NextRunTime = nextRunTime.HasValue ? (Option<DateTime>)nextRunTime.Value : Option<DateTime>.None;
			BackgroundJobId = backgroundJobId;
		}
	}
}
