/*
 * Moves every job log record from the job log service into table storage, reporting failures as a
 * list of exceptions. Records sharing a job execution date are first given distinct timestamps,
 * then converted to insertion operations that are grouped by table name and partition key and sent
 * as batches. Each batch runs separately, so one failure does not block the rest.
 */
using PrireNor.Log.DA.Azure;
using PrireNor.Log.Loggers.Jobs;
using Prirenor.Interfaces.JobLog;
using LanguageExt;
using Microsoft.WindowsAzure.Storage.Table;
using System.Collections.Generic;
using System.Linq;
using System;

namespace PrireNor.Log.Migrators
{
	public class JobLogMigrator : LogMigrator<JobLogInfo, JobLogService>
	{
		private static CloudTableNameComparer CompareTablesByName
		{
			get { return new CloudTableNameComparer(); }
		}

		public IEnumerable<Exception> MigrateRecords(TableStorageLoggerService<JobLogInfo> tableStorageService, JobLogService baseLoggerService)
		{
			return
				(from r in GetAllJobLogRecords(baseLoggerService)
				 group r by r.JobExecutionDate)
				.SelectMany(IncreaseOneTickForEachDate).ToList()
				.SelectMany(tableStorageService.ToInsertionOperations).ToList()
				.GroupBy(g => g.Table, CompareTablesByName)
				.Map(t => Prelude.Tuple(t.Key,
					from ins in t
					group ins by ins.TableEntity.PartitionKey into e
					select (IEnumerable<InsertionOperation>)e)).ToList()
				.Select(t => Prelude.Tuple(t.Item1, t.Item2))
				.Map(t => TableStorageUtil.ToBatchInsertions(t)).ToList()
				.SelectMany(batch => TryToExecuteBatchOperations(batch))
				.SelectMany(e => e)
				.ToList();
		}

		/// <summary>
		/// Yields, per batch, either nothing or the single exception the batch threw.
		/// </summary>
		private static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations(
							Tuple<CloudTable, IEnumerable<TableBatchOperation>> batchOperations)
		{
			return batchOperations.Map((table, batches) => batches.Map(batch =>
				Prelude.Try(() => table.ExecuteBatch(batch, null, null))
					.Match(
						r => Prelude.Left<IList<TableResult>, Exception>(r),
						e => Prelude.Right<IList<TableResult>, Exception>(e))
					.RightAsEnumerable().AsEnumerable()));
		}

		private static List<JobLogInfo> GetAllJobLogRecords(JobLogService baseLoggerService)
		{
			return baseLoggerService.GetJobLogInfoQueryResult();
		}

		private IEnumerable<JobLogInfo> IncreaseOneTickForEachDate(IEnumerable<JobLogInfo> records)
		{
			IList<JobLogInfo> recordsAsList = records.ToList();
			return Prelude.Range(0, recordsAsList.Count, 1).Map(i =>
			{
				// Position i in the date group adds i ticks: the first record keeps its date, the
				// second gets one tick more, and so on.
				recordsAsList[i].JobExecutionDate = new DateTime(recordsAsList[i].JobExecutionDate.Ticks + i);
				return recordsAsList[i];
			});
		}

		/// <summary>
		/// Two CloudTable objects count as the same table when their names match, so operations for
		/// one table land in one group.
		/// </summary>
		private class CloudTableNameComparer : IEqualityComparer<CloudTable>
		{
			public bool Equals(CloudTable x, CloudTable y)
			{
				return x.Name == y.Name;
			}

			public int GetHashCode(CloudTable obj)
			{
				return obj.Name.GetHashCode();
			}
		}
	}
}
