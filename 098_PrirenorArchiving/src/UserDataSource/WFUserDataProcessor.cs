/*
 * Reads every user's id, full name, user name and domain, ordered by id, into a table named
 * "WFUser" from which the user loader builds its map.
 */
using Prirenor.DA;

namespace Prirenor.Archiving.UserDataSource
{
    internal class WFUserDataProcessor : UserDataProcessorBase
    {
        public WFUserDataProcessor(CConfiguration dbConfiguration)
            : base(dbConfiguration)
        {
        }

        protected override string TableName => "WFUser";

        public override string GetSql()
        {
            return $" SELECT idUser, fullName, userName, domain FROM WFUSER {NoLockTableHint}  ORDER BY idUser ";
        }
    }
}
