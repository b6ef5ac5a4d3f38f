/*
 * Rebuilds the target's NewCase table from the source database, with one row for each view row
 * whose case is listed in BACaseDS with state 'newClosed'. FillStageTable drops the table,
 * recreates it through CreateStageTable and then runs the insert, so each call replaces the
 * earlier contents. Dates become integer hour keys, and the minute duration is split into hours,
 * eight-hour days and a squared-day value. The open-case stage writes the same NewCase table, so
 * whichever stage ran last decides what the dimension and fact inserts read.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract.Incremental.TemporalTables
{
    internal class NewClosedCases: StageTableBase
    {
        private string CreateTableScript()
        {
            // Created under DefaultSchema. idCase is the only NOT NULL column, so a source row
            // without an id makes the insert fail. The bigint date columns hold keys computed as
            // year*1000000 + month*10000 + day*100 + hour.
            return $@"CREATE TABLE {DefaultSchema}.{TableName}
                        (  
                            idCase                  int NOT NULL, 
                            creationdate            bigint,
                            estimatedsolutiondate   bigint,
                            solutiondate            bigint,
                            idUser                  int,
                            processId               int,
                            durationMinutes         int,
                            durationHours           int,
                            durationDays            int,
                            durationsquared         int,
                            caseinternalstate       varchar(80),
                            radnumber               varchar(50)
                        )  
                      ";
        }

        /// <summary>
        /// Reads VWBA_WFE_ALL_CASES in the source database. It keeps cases whose id is listed in
        /// BACaseDS with state 'newClosed'; a repeated id in that list adds no extra rows.
        /// </summary>
        private string FillTableScript(CConfiguration source)
        {
            // Month 4, day 5, hour 14 gives year*1000000 + 40514, and a NULL date gives NULL.
            // Values go to the column list by position, not by alias. So the second key (from
            // casSolutionDate) lands in estimatedsolutiondate, and the third (from
            // casEstimatedSolutionDate) lands in solutiondate. A duration of 960 minutes gives 16
            // hours, 2 eight-hour days and a durationsquared of 4. caseinternalstate is always
            // NULL. GetDimProcessId has no database prefix, so it runs in the target database.
            return $@"insert into {TableName}
                                                                (  
                                                                    idCase,  
                                                                    creationdate,  
                                                                    estimatedsolutiondate,  
                                                                    solutiondate,  
                                                                    idUser,  
                                                                    processId,  
                                                                    durationMinutes,  
                                                                    durationHours,  
                                                                    durationDays,  
                                                                    durationsquared,  
                                                                    caseinternalstate,  
                                                                    radnumber  
                                                                )  
                                                                select 	  
                                                                    idCase,  
                                                                    (DATEPART(YEAR, casCreationDate)*1000000) +  
                                                                    (DATEPART(MONTH, casCreationDate)*10000) +  
                                                                    (DATEPART(DAY, casCreationDate)*100) +  
                                                                    (DATEPART(HOUR, cascreationdate))	as	caseidcreationdate,  
                                                                    (DATEPART(YEAR, casSolutionDate)*1000000) +  
                                                                    (DATEPART(MONTH, casSolutionDate)*10000) +  
                                                                    (DATEPART(DAY, casSolutionDate)*100) +  
                                                                    (DATEPART(HOUR, casSolutionDate)) as	caseidestimatedsolutiondate,  
                                                                    (DATEPART(YEAR, casEstimatedSolutionDate)*1000000) +  
                                                                    (DATEPART(MONTH, casEstimatedSolutionDate)*10000) +  
                                                                    (DATEPART(DAY, casEstimatedSolutionDate)*100) +  
                                                                    (DATEPART(HOUR, casEstimatedSolutionDate))	as	caseidsolutiondate,  
                                                                    idCreatorUser,  
                                                                    {DefaultSchema}.GetDimProcessId(idCase) as processdimid,  
                                                                    duration,  
                                                                    duration / 60 as durationhours,  
                                                                    duration / (60*8) as durationdays,  
                                                                    (duration / (60*8)) * (duration / (60*8)) as durationsquared,  
                                                                    NULL,  
                                                                    radNumber 
                                                                from  
                                                                    {source.Database}.{DefaultSchema}.VWBA_WFE_ALL_CASES wfc	
                                                                where idCase in
                                                                (  
                                                                    SELECT id FROM {source.Database}.{DefaultSchema}.BACaseDS WHERE state = 'newClosed'
                                                                )  
                                                               ";
        }

        protected override string TableName => "NewCase";

        public override void CreateStageTable(CConfiguration target)
        {
            // A plain CREATE with no existence check, so it fails if NewCase already exists.
            ExecuteSingleQuery(target,CreateTableScript());
        }

        public override void FillStageTable(CConfiguration source, CConfiguration target)
        {
            // The order is drop, create, then fill. Without the drop, the create would fail on a
            // second run. The fresh table also keeps out rows from an earlier run or from the
            // open-case stage.
            DeleteStageTable(target);
            CreateStageTable(target);
            ExecuteSingleQuery(target,FillTableScript(source));
       }

        public override void PostProcess(CConfiguration source, CConfiguration target)
        {
        }
    }
}
