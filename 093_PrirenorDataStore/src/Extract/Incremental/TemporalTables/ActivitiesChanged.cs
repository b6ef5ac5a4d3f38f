/*
 * Rebuilds the ActivityChanged stage table on the target from work items that the source tracking
 * table BAWorkitemDS marks as 'update'. FillStageTable drops the old table, creates an empty one
 * and runs the insert. Source objects are named with three-part names, database.schema.object, so
 * the source and target databases must be on the same SQL Server instance.
 */
using Prirenor.DA;


namespace Prirenor.DataStore.Extract.Incremental.TemporalTables
{
    /// <summary>
    /// info from changed activities
    /// </summary>
    internal class ActivitiesChanged : StageTableBase
    {
        /// <summary>
        /// The name of the stage table that the create and fill scripts refer to.
        /// </summary>
        protected override string TableName {
            get { return "ActivityChanged"; }
        }

        /// <summary>
        /// The date columns are bigint because the keys include the hour and go beyond the int
        /// range: year*1000000 alone passes 2.1 billion from the year 2148.
        /// </summary>
        private string CreateTableScript() {
            return string.Format($@"CREATE TABLE {TableName}                          (                                           idWorkitem              BIGINT NOT NULL,     estimatedSolutionDate   bigint,           solutionDate            bigint,           idUser                  int,              durationMinutes         int,              durationHours           int,              durationDays            int             )                                         ");
        }

        /// <summary>
        /// The date keys add the hour to the usual formula, so 2000-01-01 14:00 becomes 2000010114.
        /// The user comes from the source database's GetUserIdFromWorkItem function. Days use a
        /// fixed divisor of 480, an 8-hour day, so 960 minutes gives 16 hours and 2 days. The
        /// INSERT lists its columns, and the select supplies them in the same order.
        /// </summary>
        private string FillTableScript(CConfiguration source) {
            return string.Format($@"INSERT INTO {TableName} (                                                                               idWorkitem,                                                                           estimatedSolutionDate,                                                                solutionDate,                                                                         idUser,                                                                               durationMinutes,                                                                      durationHours,                                                                        durationDays )                                                              select 	                                                                              idWorkItem,                                                                           datepart(year, wiEstimatedSolutionDate) * 1000000 +                                       datepart(month, wiEstimatedSolutionDate) * 10000 +                                    datepart(day, wiEstimatedSolutionDate) * 100 +                                        datepart(hour, wiEstimatedSolutionDate)     as wiEstimatedSolutionDate,           datepart(year, wiSolutionDate) * 1000000 +                                                datepart(month, wiSolutionDate) * 10000 +                                             datepart(day, wiSolutionDate) * 100 +                                                 datepart(hour, wiSolutionDate) as wiSolutionDate,	                              {source.Database}.{DefaultSchema}.GetUserIdFromWorkItem( idWorkItem )     as idUser,                            wiDuration,                                                                           wiDuration/60 wiDurationHours,                                                        wiDuration/480 wiDurationDays                                                       from                                                                                    {source.Database}.{DefaultSchema}.VWBA_WFE_ALL_WORKITEMS	                                                    WHERE idWorkItem IN (                                                                     SELECT id FROM {source.Database}.{DefaultSchema}.BAWorkitemDS WHERE state = 'update'                        )                                                                                     ");
        }

        public override void CreateStageTable(CConfiguration target) {

            ExecuteSingleQuery(target, CreateTableScript());
        }

        /// <summary>
        /// The order matters: CREATE TABLE fails if the name already exists, so the base class's
        /// delete runs before the create, and the insert needs the new table.
        /// </summary>
        public override void FillStageTable(CConfiguration source, CConfiguration target) {
            DeleteStageTable(target);
            CreateStageTable(target);
            ExecuteSingleQuery(target, FillTableScript(source));
        }

        public override void PostProcess(CConfiguration source, CConfiguration target) {
                        
        }
    }
}
