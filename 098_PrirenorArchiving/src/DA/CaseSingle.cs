/*
 * Reads the GUID and solution date of one case, chosen by its integer id, into a DataSet table
 * named by the caller.
 */
using System.Data;
using Prirenor.DA;

namespace Prirenor.Archiving.DA
{
    internal class CaseSingle : CaseBase, ICasesDA
    {
        private readonly int _idCase;

        public CaseSingle(CConfiguration configuration, string tableName, int idCase)
        {
            Configuration = configuration;
            TableName = tableName;
            _idCase = idCase;
        }

        private string GetQuery()
        {
            return string.Format("SELECT caseGUID,casSolutionDate FROM WFCASECL where idCase = {0}", _idCase);
        }

        public DataSet GetDataSet()
        {
            // A provider is opened for this call only and is disposed once the query has returned
            // its DataSet.
            using (var database = GetDataProvider(Configuration))
            {
                return database.RunQuery(GetQuery(), TableName);
            }
        }
    }
}
