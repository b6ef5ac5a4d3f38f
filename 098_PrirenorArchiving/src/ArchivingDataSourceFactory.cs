/*
 * Maps each source-table value to a newly built log-data processor and forwards reads and deletes
 * to it. Every call builds a fresh processor from the stored configuration, so nothing is kept
 * between calls. IsCacheSet always answers true and LoadCache does nothing, which lets this class
 * sit under CachedDataSourceFactory as the uncached source. A table value with no case in the
 * switch raises InvalidDataSourceTableException.
 */
using System.Collections.Generic;
using Prirenor.Archiving.Data;
using Prirenor.DA;

namespace Prirenor.Archiving
{
    internal class ArchivingDataSourceFactory : IArchivingDataSourceFactory
    {
        private readonly CConfiguration _configuration;

        public ArchivingDataSourceFactory(CConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Builds the processor for the table and asks it for one case's rows; the two overloads
        /// below do the same for many cases and for deletion.
        /// </summary>
        public LogData GetData(EDataSourceTable sourceTable, CaseInfo caseId) => GetDataSource(sourceTable).GetData(caseId);

        public LogData GetData(EDataSourceTable sourceTable, IEnumerable<CaseInfo> cases)
            => GetDataSource(sourceTable).GetData(cases);

        public void DeleteData(EDataSourceTable sourceTable, IEnumerable<CaseInfo> cases) => GetDataSource(sourceTable).DeleteData(cases);

        /// <summary>
        /// Answers true without holding any cache, because every request already goes to the data
        /// source directly.
        /// </summary>
        public bool IsCacheSet() => true;

        /// <summary>
        /// Left empty: there is nothing to preload, since each GetData call queries the processor
        /// anew.
        /// </summary>
        public void LoadCache(IEnumerable<CaseInfo> cases)
        {
        }

        /// <summary>
        /// Returns a new processor on every call, sharing only the configuration object.
        /// CachedDataSourceFactory.LoadCache asks for every value of EDataSourceTable, so a value
        /// added to the enum without a case here makes that whole load throw.
        /// </summary>
        private ILogDataProcessor GetDataSource(EDataSourceTable sourceTable)
        {
            ILogDataProcessor dataProcessor;

            switch (sourceTable)
            {
                case EDataSourceTable.Workitem:
                    dataProcessor = new WorkItemDataProcessor(_configuration);
                    break;
                case EDataSourceTable.Task:
                   dataProcessor = new TaskDataProcessor(_configuration);
                    break;
                case EDataSourceTable.WorkitemStateLog:
                   dataProcessor = new WorkItemStateDataProcessor(_configuration);
                    break;
                case EDataSourceTable.UserLog:
                    dataProcessor = new UserInfoDataProcessor(_configuration);
                    break;
                case EDataSourceTable.ReassignLog:
                    dataProcessor = new ReassignDataProcessor(_configuration);
                    break;
                case EDataSourceTable.EntityLog:
                    dataProcessor = new EntityDataProcessor(_configuration);
                    break;
                case EDataSourceTable.CaseStateLog:
                    dataProcessor = new CaseStateDataProcessor(_configuration);
                    break;
                case EDataSourceTable.CaseAbortReasonLog:
                   dataProcessor = new CaseAbortReasonDataProcessor(_configuration);
                    break;
                case EDataSourceTable.AssignationLog:
                    dataProcessor = new AssignationDataProcessor(_configuration);
                    break;
                case EDataSourceTable.ActivityLog:
                    dataProcessor = new ActivityDataProcessor(_configuration);
                    break;

                // Reached for any enum value without a case above, with the value written into the
                // message.
                default:
                    throw new InvalidDataSourceTableException(string.Format("Data source type {0} not supported", sourceTable));
            }
            return dataProcessor;
        }
    }
}
