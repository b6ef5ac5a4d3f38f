/*
 * Runs SQL against the default configured database through a data provider that each call creates
 * and its using block disposes. One method turns a comma-separated recipient list into the user
 * ids that exist in WFUSER. The other two delete the BASCHEDULEDATA or BAREPDATA rows tied to a
 * given guid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.Log.DA.Azure.Jobs
{
    public class MetadataHelper
    {
        public static List<int> GetUsersFromRecipientId(string sRecipientIds)
        {
            var recipientIds = new List<int>();
            // Null input counts as empty, and pieces that don't parse as integers are skipped, so
            // " 3, x,7" yields 3 and 7.
            foreach (string part in (sRecipientIds ?? string.Empty).Split(','))
            {
                if (int.TryParse(part.Trim(), out int recipientId))
                {
                    recipientIds.Add(recipientId);
                }
            }

            // With no valid ids, the method returns without opening a connection, which also
            // avoids an empty IN list.
            if (recipientIds.Count == 0)
            {
                return new List<int>();
            }

            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Only parsed integers are joined into the IN clause, so only their integer text
                // reaches the query.
                string sqlQuery = "SELECT WFUSER.idUser " +
                    " FROM WFUSER WHERE WFUSER.idUser IN (" + string.Join(",", recipientIds.Select(id => id.ToString())) + ") ";


                DataSet ds = provider.RunQuery(sqlQuery, "WFUSER");
                // The result holds only ids found in WFUSER, so unknown recipients drop out, and
                // each matching row appears once however often its id was listed.
                return getListUser(ds.Tables["WFUSER"].Rows);
            }
        }


        private static List<int> getListUser(DataRowCollection rows)
        {
            var result = new List<int>();
            foreach (DataRow row in rows)
            {
                // Convert.ToInt32 throws if idUser is DBNull.
                result.Add(Convert.ToInt32(row["idUser"]));
            }

            return result;
        }

        /// <summary>
        /// Borra los datos de una programacion de Tarea Programada en la tabla BASCHEDULEDATA
        /// </summary>
        /// <param name="guidStartTimer">Guid de la tarea programada</param>
        internal static void DeleteBAScheduleData(Guid guidStartTimer)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                string sqlQuery = "DELETE FROM BASCHEDULEDATA WHERE guidSchedule = ? ";

                // The guid is passed as a provider parameter rather than written into the query
                // text.
                provider.AddParameter("@guidSchedule", EDataType.Guid, 0, guidStartTimer);
                provider.RunQuery(sqlQuery);
            }
        }

        /// <summary>
        /// Deletes every BAREPDATA row whose guidReplication matches, binding the guid as a named
        /// parameter.
        /// </summary>
        internal static void DeleteBARepData(Guid idReplication)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                string sqlQuery = "DELETE FROM BAREPDATA  WHERE guidReplication = @guidReplication ";

                provider.AddParameter("@guidReplication", EDataType.Guid, 0, idReplication);
                provider.RunQuery(sqlQuery);
            }
        }
    }
}
