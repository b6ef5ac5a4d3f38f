/*
 * Copies every extended log record from the log service into table storage and returns the
 * exceptions raised. Records are grouped by entry date and spread apart by ticks, turned into
 * insertion operations, grouped by table name then partition key, batched and executed batch by
 * batch. A failed batch does not stop the others.
 */
using PrireNor.Log.DA.Azure;
using PrireNor.Log.Loggers.Extended;
using Prirenor.Interfaces.ExtendedLog;
using LanguageExt;
using Microsoft.WindowsAzure.Storage.Table;
using System.Collections.Generic;
using System.Linq;
using System;

namespace PrireNor.Log.Migrators
{
	public class ExtendedLogMigrator : LogMigrator<ExtendedLogInfo, ExtendedLogService>
	{
		private static CloudTableNameComparer CompareTablesByName
		{
			get { return new CloudTableNameComparer(); }
		}

		public IEnumerable<Exception> MigrateRecords(TableStorageLoggerService<ExtendedLogInfo> tableStorageService, ExtendedLogService baseLoggerService)
		{
			// Each ToList forces the preceding step to run fully, so every date is adjusted before
			// any insertion operation is built.
			return
				(from r in GetAllJobLogRecords(baseLoggerService)
				 group r by r.ElEntryDate)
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

		private static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations(
							Tuple<CloudTable, IEnumerable<TableBatchOperation>> batchOperations)
		{
			// Success maps to Left and failure to Right, so RightAsEnumerable yields nothing for a
			// successful batch and its exception for a failed one.
			return batchOperations.Map((table, batches) => batches.Map(batch =>
				Prelude.Try(() => table.ExecuteBatch(batch, null, null))
					.Match(
						r => Prelude.Left<IList<TableResult>, Exception>(r),
						e => Prelude.Right<IList<TableResult>, Exception>(e))
					.RightAsEnumerable().AsEnumerable()));
		}

		private static List<ExtendedLogInfo> GetAllJobLogRecords(ExtendedLogService baseLoggerService)
		{
			return baseLoggerService.GetExtendedLogInfoQueryResult();
		}

		private IEnumerable<ExtendedLogInfo> IncreaseOneTickForEachDate(IEnumerable<ExtendedLogInfo> records)
		{
			IList<ExtendedLogInfo> recordsAsList = records.ToList();
			return Prelude.Range(0, recordsAsList.Count, 1).Map(i =>
			{
				// Record i in a group gains i ticks, so three records at date T become T, T+1 and
				// T+2 ticks; the record is changed in place.
				recordsAsList[i].ElEntryDate = new DateTime(recordsAsList[i].ElEntryDate.Ticks + i);
				return recordsAsList[i];
			});
		}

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
