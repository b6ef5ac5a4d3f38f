/*
 * Base for the user-side table readers. Each subclass supplies SQL and a table name, and GetData
 * runs the SQL on a new provider with TimeOut, then returns the table of that name. The lock hint
 * is "(NOLOCK)" except on Oracle, where it is empty.
 */
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace Prirenor.Archiving.UserDataSource
{
    internal abstract class UserDataProcessorBase : IUserDataProcessor
    {
        private readonly CConfiguration _dbConfiguration;

        protected abstract string TableName { get; }

        protected UserDataProcessorBase(CConfiguration dbConfiguration)
        {
            _dbConfiguration = dbConfiguration;
            NoLockTableHint = _dbConfiguration.ProviderType != EProviderType.Oracle ? "(NOLOCK)" : string.Empty;
        }

        protected virtual int TimeOut
        {
            get { return 60; }
        }

        protected string NoLockTableHint { get; private set; }

        public DataTable GetData()
        {
            using (var db = CDatabaseFactory.getDatabaseFactory().createDataProvider(_dbConfiguration))
            {
                db.CommandTimeout = TimeOut;
                return db.RunQuery(GetSql(), TableName, false).Tables[TableName];
            }
        }

        public abstract string GetSql();
    }
}
