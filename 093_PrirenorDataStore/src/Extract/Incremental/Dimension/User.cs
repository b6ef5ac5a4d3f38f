/*
 * Keeps the DimUser dimension in the target database in step with the WFUSER table in the source
 * database. It adds users that DimUser lacks and copies changed attributes onto existing rows.
 * ExtractData runs two statements on the target connection, the insert first and then the update,
 * each built by string.Format from the source database, target database, DefaultSchema and
 * DimName. Rows match idUser to Id, and neither statement deletes, so users removed from WFUSER
 * stay in DimUser. PostProcess does nothing.
 */
using Prirenor.DA;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Incremental.Dimension
{
    /// <summary>
    /// Handles DimUser population.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class User : DimensionBase, IDimension, IExtractData
    {
        /// <summary>
        /// DimUser name.
        /// </summary>
        /// <returns></returns>
        protected override string DimName
        {
            get
            {
                return "DimUser";
            }
        }

        /// <summary>
        /// Execute dimUser loading.
        /// </summary>
        /// <param name="source">Source database configuration.</param>
        /// <param name="target">Target database configuration.</param>
        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            // Runs first so that users new in WFUSER are in DimUser before the update, which then
            // finds them identical and leaves them alone.
            ExecuteSingleQuery(target, FillNewUserOnDimUser(source, target));
            // After the insert, each WFUSER id has a DimUser row, so this pass only rewrites rows
            // whose Username, Fullname or IdLocation differ.
            ExecuteSingleQuery(target, FillDimUserUpdateChanges(source, target));
        }

        /// <summary>
        /// Handle post process logic
        /// </summary>
        /// <param name="target">Target database configuration.</param>
        public void PostProcess(CConfiguration target)
        {
        }

        /// <summary>
        /// Fills new users on DimUser
        /// </summary>
        /// <param name="source">Source database configuration.</param>
        /// <param name="target">Target database configuration.</param>
        /// <returns></returns>
        private string FillNewUserOnDimUser(CConfiguration source, CConfiguration target)
        {
            // The EXCEPT yields the WFUSER ids that have no DimUser Id, without duplicates, and
            // the outer SELECT copies those users' four columns. Running it again inserts nothing,
            // since the ids are then present. The same schema {2} qualifies both databases.
            return string.Format(@"INSERT INTO {1}.{2}.{3}
                                                           (
                                                              Id,
                                                        Username,
                                                  Fullname,
                                                  IdLocation
                                             )
                                   SELECT
                                                 idUser,
                                                    userName,
                                                  fullName,
                                                  idLocation
                                              FROM {0}.{2}.WFUSER
                                        WHERE idUser IN
                                            (
                                                            SELECT
                                                          idUser
                                                FROM {0}.{2}.WFUSER
                                        EXCEPT
                                                     SELECT
                                                                 Id
                                                    FROM {1}.{2}.{3}
                                         )", source.Database, target.Database, DefaultSchema, DimName);
        }

        /// <summary>
        /// Update modified values.
        /// </summary>
        /// <param name="source">Source database configuration.</param>
        /// <param name="target">Target database configuration.</param>
        /// <returns></returns>
        private string FillDimUserUpdateChanges(CConfiguration source, CConfiguration target)
        {
            // The inner NOT IN drops ids that are missing from DimUser, and the outer EXCEPT
            // removes rows identical in all four columns, treating NULL as equal to NULL. Only
            // changed users remain. If user 5's Fullname changes from 'A' to 'B', only that row
            // survives as Changed, and the UPDATE rewrites its three attributes where Id equals
            // idUser. Id itself is never changed.
            return string.Format(@"UPDATE {1}.{2}.{3}
                                                     SET    Username = Changed.userName,
                                           Fullname = Changed.fullName,
                                           IdLocation = Changed.idLocation
                                 FROM (
                                 	SELECT
                                                                     idUser,
                                                                userName,
                                                              fullName,
                                                              idLocation
                                                         FROM {0}.{2}.WFUSER
                                                 	WHERE iduser NOT IN
                                                    (
                                                                   		SELECT
                                                                     idUser
                                                             FROM {0}.{2}.WFUSER
                                             		EXCEPT
                                                          		SELECT
                                                                     Id
                                                                 FROM {1}.{2}.{3}
                                                	)
                                                                   	EXCEPT
                                                              	SELECT
                                                                     Id,
                                                                    Username,
                                                              Fullname,
                                                              IdLocation
                                                         FROM {1}.{2}.{3}
                                                    ) as Changed
                                                           WHERE Id = Changed.idUser ", source.Database, target.Database, DefaultSchema, DimName);
        }
    }
}
