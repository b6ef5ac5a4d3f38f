/*
 * Reads each user's area by joining WFUSER to AREA, into a table named "Area" whose columns the
 * area filler parses.
 */
using Prirenor.DA;

namespace Prirenor.Archiving.UserDataSource
{
    internal class AreaDataProcessor : UserDataProcessorBase
    {
        public AreaDataProcessor(CConfiguration dbConfiguration)
            : base(dbConfiguration)
        {
        }

        protected override string TableName => "Area";

        public override string GetSql()
        {
            return $"select idUser, A.idArea, A.guidArea, areaName, areaDisplayName from WFUSER {NoLockTableHint} W INNER JOIN AREA {NoLockTableHint} A ON W.idArea = A.idArea";
        }
    }
}
