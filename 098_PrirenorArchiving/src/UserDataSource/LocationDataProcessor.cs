/*
 * Reads each user's location by joining WFUSER to LOCATION, into a table named "Location" whose
 * columns the location filler parses.
 */
using Prirenor.DA;

namespace Prirenor.Archiving.UserDataSource
{
    internal class LocationDataProcessor : UserDataProcessorBase
    {
        public LocationDataProcessor(CConfiguration dbConfiguration)
            : base(dbConfiguration)
        {
        }

        protected override string TableName => "Location";

        public override string GetSql()
        {
            return $"select idUser, L.idLocation, L.guidLocation, locName, locDisplayName from WFUSER {NoLockTableHint} W INNER JOIN LOCATION {NoLockTableHint} L ON W.idLocation = L.idLocation";
        }
    }
}
