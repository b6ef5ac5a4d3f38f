/*
 * Computes stopwatch instances, one row per stopwatch and case, and stores them in
 * GRPHASEINSTANCE. The public entry points scope a build to one user's stopwatches or to one
 * stopwatch, passing -1 for the unused scope. BuildNewInstances takes a named application lock and
 * queries the cases not yet stored. CalculateDurations then fills in working-time durations, and
 * the rows are saved either one by one on Firebird or by a single bulk copy. Building is
 * incremental because stored pairs are skipped, so RebuildInstances deletes a stopwatch's rows
 * first to force a full recomputation.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Metadata;
using PrireNor.WFES.Query.DA.Ods;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class StopwatchBuildInstances
    {
        public void BuildNewInstancesForuser(int idUser)
        {
            // Passing -1 in the phase slot drops the phase condition, so every stopwatch matching
            // idUser is built.
            BuildNewInstances(-1, idUser);
        }

        public void BuildNewInstancesForPhase(int idPhase)
        {
            BuildNewInstances(idPhase, -1);
        }

        public void RebuildInstances(int idCustomPhase)
        {
            // Deletion has to come first, because the build query skips every stopwatch/case pair
            // already present. Without it, stale rows would survive a changed stopwatch
            // definition.
            RemoveInstances(idCustomPhase);
            BuildNewInstances(idCustomPhase, -1);
        }

        public void RemoveInstances(int idCustomPhase)
        {
            ConfigurationService configurationservice = new ConfigurationService();
            IDataProvider provider = configurationservice.GetDataProvider();

            using (provider)
            {
                // Removes every instance of the stopwatch, for all cases. It runs on its own
                // provider and outside the build lock.
                string query = " DELETE "
                             + " FROM GRPHASEINSTANCE "
                             + " WHERE idCustomPhase = " + idCustomPhase;
                provider.RunQuery(query);
            }
        }

        /// <summary>
        /// Helper to calculate stopwatches instances and save them on
        /// GRPHASEINSTANCE table.
        /// </summary>
        private void BuildNewInstances(int idCustomPhase,
            int idUser)
        {
            using (IOdsDataProvider provider = OdsDataProviderUtils.GetOdsDataProvider(
                EOdsType.Default,
                CConfiguration.DefaultConfiguration))
            {
                // The name encodes both scopes, so only builds with the same scope contend for the
                // lock. For example, phase 5 with no user gives STOPWATCHBUILDINSTANCES-5--1.
                string lockName = BuildLockName(idCustomPhase, idUser);
                using (AppLockObject lockfile = AppLockManager.GetAppLockManager(provider.ProviderType)
                    .GetLock(lockName, 10))
                {
                    // When the lock is not granted, nothing is built and the caller gets no
                    // signal. Readers then see only the instances already stored.
                    if (lockfile.Enabled == false)
                    {
                        return;
                    }

                    // For each stopwatch and case, dateFrom is the earliest entry into the From
                    // task and dateTo is the latest solution of the To task in the same case. NOT
                    // EXISTS keeps pairs that are already stored out of the result.
                    // durationMinutes is a -1 placeholder that CalculateDurations overwrites.
                    string query = " SELECT cph.idCustomPhase idCustomPhase, "
                                 + "        wiFrom.idCase idCase, "
                                 + "        min(wiFrom.wiEntryDate) dateFrom, "
                                 + "        max (wiTo.wiSolutionDate) dateTo, "
                                 + "        -1 durationMinutes  "
                                 + " FROM GRCUSTOMPHASE  cph "
                                 + " INNER JOIN VWBA_WFE_WORKITEMCL wiFrom "
                                 + "     ON wiFrom.idTask = cph.idTaskFrom "
                                 + " INNER JOIN VWBA_WFE_WORKITEMCL wiTo "
                                 + "     ON (wiTo.idTask = cph.idTaskTo AND wiTo.idCase = wiFrom.idCase) "
                                 + " WHERE NOT EXISTS ( "
                                 + "   SELECT idPhaseInstance "
                                 + "   FROM GRPHASEINSTANCE pinst "
                                 + "   WHERE (idCustomPhase = cph.idCustomPhase AND idCase = wiFrom.idCase) "
                                 + " ) "
                                 + " {PHASE_CONDITION} "
                                 + " GROUP BY cph.idCustomPhase, wiFrom.idCase ";

                    if (idCustomPhase >= 0)
                    {
                        // Each replacement re-emits the token in front of its condition, so a
                        // later filter can still append. Phase 5 and user 3 end as " AND idUser =
                        // 3 AND idCustomPhase = 5".
                        query = query.Replace("{PHASE_CONDITION}", (" {PHASE_CONDITION} " + " AND idCustomPhase = " + idCustomPhase));
                    }

                    if (idUser >= 0)
                    {
                        query = query.Replace("{PHASE_CONDITION}", (" {PHASE_CONDITION} " + " AND idUser = " + idUser));
                    }

                    // Clears the token whether or not any condition was added.
                    query = query.Replace("{PHASE_CONDITION}", string.Empty);
                    // The result columns idCustomPhase, idCase, dateFrom, dateTo and
                    // durationMinutes are the names SaveInstances reads to fill its INSERT
                    // parameters.
                    DataTable tableResult = provider.RunQuery(query, "GRPHASEINSTANCE").Tables[0];

                    //-- calculate duration minutes
                    CalculateDurations(tableResult);

                    /* batch update in memory instances
                     */
                    #region Batch instances updates

                    if (provider.ProviderType == EProviderType.Firebird)
                    {
                        // Firebird rows go through one INSERT each; every other provider takes the
                        // whole table in a single bulk copy into GRPHASEINSTANCE.
                        this.SaveInstances(tableResult);
                    }
                    else
                    {
                            provider.GetDataProvider()
                                .BulkCopyWithMapping(tableResult, "GRPHASEINSTANCE", false);
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Runs one parameterized INSERT per row. It uses a provider obtained from
        /// ConfigurationService, not the ODS provider on which the lock was taken.
        /// </summary>
        private void SaveInstances(DataTable data)
        {
            ConfigurationService configurationservice = new ConfigurationService();
            IDataProvider provider = configurationservice.GetDataProvider();
            string query = " INSERT INTO GRPHASEINSTANCE "
                         + "   (idCustomPhase, idCase, dateFrom, dateTo, durationMinutes) "
                         + " VALUES ( "
                         + " @idCustomPhase, @idCase, @dateFrom, @dateTo, @durationMinutes "
                         + " ) ";
            foreach (DataRow row in data.Rows)
            {
                provider.AddParameter("@idCustomPhase", EDataType.Int, 4, row["idCustomPhase"]);
                provider.AddParameter("@idCase", EDataType.Int, 4, row["idCase"]);
                provider.AddParameter("@dateFrom", EDataType.DateTime, 8, row["dateFrom"]);
                provider.AddParameter("@dateTo", EDataType.DateTime, 8, row["dateTo"]);
                provider.AddParameter("@durationMinutes", EDataType.Int, 4, row["durationMinutes"]);
                provider.RunQuery(query);
            }
        }

        /// <summary>
        /// Calculates duration, in minutes, of each instance produced during
        /// stopwatch calculations. Duration calculations include work schemas.
        /// </summary>
        private void CalculateDurations(DataTable data)
        {
            // Overwrites each row's -1 placeholder in place with the minutes that
            // WorkingTimeSchemaHelper counts between dateFrom and dateTo. Convert.ToInt32 rounds
            // that value to an int before the table is saved.
            foreach (DataRow row in data.Rows)
            {
                row.BeginEdit();
                DateTime dateFrom = Convert.ToDateTime(row["dateFrom"]);
                DateTime dateTo = Convert.ToDateTime(row["dateTo"]);

                int durationDiff = Convert.ToInt32(WorkingTimeSchemaHelper
                                                       .GetTimeWorkedWithSchema(dateFrom, dateTo));
                row["durationMinutes"] = durationDiff;
            }
        }

        /// <summary>
        /// Helper to build lock name for a stopwatch instance
        /// build.
        /// </summary>
        /// <returns>Lock name built</returns>
        private static string BuildLockName(int idCustomPhase, int idUser)
        {
            return string.Format("STOPWATCHBUILDINSTANCES-{0}-{1}", idCustomPhase, idUser);
        }
    }
}
