/*
 * Base for the readers of per-case log tables. A subclass supplies the table name and the SELECT
 * and DELETE text for a batch of cases, and the base runs that text on a provider opened for each
 * call. Case ids go into IN lists capped at 1000, and the lock hint depends on the provider type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace Prirenor.Archiving.Data
{
    internal abstract class LogDataProcessorBase : ILogDataProcessor
    {
        private readonly CConfiguration _dbConfiguration;

        protected LogDataProcessorBase(CConfiguration dbConfiguration)
        {
            _dbConfiguration = dbConfiguration;
            // Oracle has no NOLOCK hint, so subclass queries get an empty string there and
            // "(NOLOCK)" on other providers.
            NoLockTableHint = _dbConfiguration.ProviderType != EProviderType.Oracle ? "(NOLOCK)" : string.Empty;
        }

        /// <summary>
        /// Default sort column that is returned with the data; a subclass may override it.
        /// </summary>
        protected virtual string SortColumn => "idworkitem";

        protected virtual int TimeOut => 60;

        protected abstract string TableName { get; }

        protected string NoLockTableHint { get; private set; }

        public LogData GetData(CaseInfo caseInfo)
        {
            return GetData(new[] { caseInfo });
        }

        public LogData GetData(IEnumerable<CaseInfo> cases)
        {
            DataTable data;
            using (var db = GetDataProvider(_dbConfiguration))
            {
                db.CommandTimeout = TimeOut;
                // TableName is passed to RunQuery as the name of the result table, and the same
                // name is then used to pick that table out of the returned DataSet.
                data = db.RunQuery(GetQuerySentence(cases), TableName, false).Tables[TableName];

                return new LogData
                {
                    Data = data,
                    TableName = TableName,
                    SortColumn = SortColumn
                };
            }
        }

        public void DeleteData(CaseInfo caseInfo)
        {
            DeleteData(new[] { caseInfo });
        }

        public void DeleteData(IEnumerable<CaseInfo> cases)
        {
            using (var db = GetDataProvider(_dbConfiguration))
            {
                // Deletes use a fixed five-minute timeout, regardless of the TimeOut override.
                db.CommandTimeout = 5 * 60;
                db.ExecuteQuery(GetDeleteSentence(cases));
            }
        }

        /// <summary>
        /// Builds the comma-separated id list for an IN clause; ids 7, 9 and 12, for example, give
        /// "7,9,12". Between 1 and 1000 ids are accepted.
        /// </summary>
        protected string BuildIdList(IEnumerable<CaseInfo> idList)
        {
            if (idList == null)
            {
                throw new NullReferenceException();
            }

            var sb = new StringBuilder();
            var count = 0;

            foreach (var id in idList)
            {
                sb.AppendFormat(count++ == 0 ? "{0}" : ",{0}", id.Id);
                // The check runs after the id is appended, so the 1001st id is the one that
                // throws.
                if (count > 1000)
                {
                    throw new IndexOutOfRangeException(
                        "CaseId Blocks must be between 1 and 1000 ids");
                }
            }

            // An empty input also throws, since "IN ()" would not be valid SQL.
            if (count == 0)
            {
                throw new IndexOutOfRangeException("CaseId Blocks must be between 1 and 1000 ids");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Wraps the statements in the provider's begin and end block markers, ending each one with
        /// a semicolon and a newline, so several statements run as one batch.
        /// </summary>
        protected string BuildBlockSentence(IEnumerable<string> sentences)
        {
            var dbFactory = CDatabaseFactory.getDatabaseFactory().GetDatabaseConstantsByType(_dbConfiguration.ProviderType);

            var sb = new StringBuilder();
            sb.Append(dbFactory.BeginStatementBlock);
            foreach (var sentence in sentences)
            {
                sb.AppendFormat("{0};\n", sentence);
            }

            sb.Append(dbFactory.EndStatementBlock);

            return sb.ToString();
        }

        private static IDataProvider GetDataProvider(CConfiguration configuration)
        {
            return CDatabaseFactory.getDatabaseFactory().createDataProvider(configuration);
        }

        protected abstract string GetQuerySentence(IEnumerable<CaseInfo> cases);

        protected abstract string GetDeleteSentence(IEnumerable<CaseInfo> cases);
    }
}
