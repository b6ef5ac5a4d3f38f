/*
 * Reads user and position pairs through USERPOSITION, so a user has one row for each of their
 * positions.
 */
using Prirenor.DA;

namespace Prirenor.Archiving.UserDataSource
{
    internal class PositionDataProcessor : UserDataProcessorBase
    {
        public PositionDataProcessor(CConfiguration dbConfiguration)
            : base(dbConfiguration)
        {
        }

        protected override string TableName => "Position";

        public override string GetSql()
        {
            // The descending position order has no effect on grouping, since the filler re-sorts
            // the rows by idUser.
            return
                $" select U.idUser, UP.idPosition, OP.guidPosition, OP.posName from WFUSER {NoLockTableHint} U, USERPOSITION {NoLockTableHint} UP, ORGPOSITION {NoLockTableHint} OP where UP.idUser = U.idUser and UP.idPosition = OP.idPosition ORDER BY idPosition desc";
        }
    }
}
