/*
 * Loads FactClosedCase straight from the source database's closed-case view, with no staging
 * table. FillFact recreates the GetDimProcessId and GetClosedCaseState functions on target,
 * empties the fact table and inserts one row per closed case. The insert turns dates into
 * hour-level ids and the minute duration into hours and days, and writes three columns as NULL.
 * PostProcess then runs three UpdateTable statements that name estimated-duration columns in days,
 * hours and minutes, together with DimProcess.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Full.Functions;


namespace Prirenor.DataStore.Extract.Full.Facts
{
    internal class ClosedCases : FactBase, IFact, IExtractData
    {
        #region Constants

        protected override string FactName
        {
            get { return "FactClosedCase"; }
        }

        #endregion

        #region Methods

        private string GetFactClosedCases(CConfiguration source)
        {
            // Each date id is year*1000000 + month*10000 + day*100 + hour, so a time at hour 14
            // ends in 14, while date-dimension ids end in 00. The same view column feeds
            // durationminutes: 960 minutes gives 16 hours, 2 eight-hour days and a squared day
            // value of 4.
            return string.Format(@"INSERT INTO FactClosedCase 	
                                                            SELECT  oc.idcase		                    as	caseid,
                                                            oc.idcase		                    as	caseidcase,
                                                           (DATEPART(YEAR, oc.cascreationdate)*1000000) +
                                                            (DATEPART(MONTH, oc.cascreationdate)*10000) +
                                                            (DATEPART(DAY, oc.cascreationdate)*100) +
                                                            (DATEPART(HOUR, oc.cascreationdate))	as	caseidcreationdate,
                                                           (DATEPART(YEAR, oc.cassolutiondate)*1000000) +
                                                            (DATEPART(MONTH, oc.cassolutiondate)*10000) +
                                                            (DATEPART(DAY, oc.cassolutiondate)*100) +
                                                            (DATEPART(HOUR, oc.cassolutiondate))	as	caseidsolutiondate,
                                                            (DATEPART(YEAR, oc.casestimatedsolutiondate)*1000000) +
                                                            (DATEPART(MONTH, oc.casestimatedsolutiondate)*10000) +
                                                            (DATEPART(DAY, oc.casestimatedsolutiondate)*100) +
                                                            (DATEPART(HOUR, oc.casestimatedsolutiondate)) as caseidestimatedsolutiondate,
															idcreatoruser		as caseidcreator,
                                                           {0}.GetDimProcessId(oc.idcase)		as caseidprocess,
                                                            oc.duration		as durationminutes,
                                                            oc.duration/60		as durationhours,
                                                          oc.duration/(60*8)             as durationdays,
                                                           (oc.duration/(60*8))*(oc.duration/(60*8)) as durationdayssquared,
                                                           NULL,
                                                           NULL,
                                                           NULL,
                                                           oc.radNumber
                                                           FROM   {1}.{0}.vwba_wfe_wfcasecl oc 
    ", DefaultSchema, source.Database);
        }

        private void PrepareFunctions(CConfiguration source, CConfiguration target)
        {
            IFunction getDimProcessIdFunction = new GetDimProcessId();
            IFunction getClosedCaseState = new GetClosedCaseState();

            getDimProcessIdFunction.RecreateFunction(target, source);
            getClosedCaseState.RecreateFunction(target, source);
        }

        private void UpdateFactTableMissingColumns(CConfiguration target)
        {
            // The three statements differ only in unit. Each names a fact column, the fact's
            // IdProcess key, DimProcess, a DimProcess estimated-duration column and its DimId key,
            // and each runs separately on target.
            string updateFactClosedCaseDurationTimeDays = UpdateTable("EstimatedDurationTimeDays", "IdProcess", "DimProcess", "EstimatedDurationDays", "DimId");
            string updateFactClosedCaseDurationTimeHours = UpdateTable("EstimatedDurationTimeHours", "IdProcess", "DimProcess", "EstimatedDurationHours", "DimId");
            string updateFactClosedCaseDurationTimeMinutes = UpdateTable("EstimatedDurationTimeMinutes", "IdProcess", "DimProcess", "EstimatedDurationMinutes", "DimId");

            ExecuteSingleQuery(target, updateFactClosedCaseDurationTimeDays);
            ExecuteSingleQuery(target, updateFactClosedCaseDurationTimeHours);
            ExecuteSingleQuery(target, updateFactClosedCaseDurationTimeMinutes);
        }

        /// <summary>
        /// Like OpenCases, this fill truncates the table first, so a second run replaces
        /// the rows.
        /// </summary>
        public void FillFact(CConfiguration source, CConfiguration target)
        {
            // Functions are recreated before the insert because the insert calls GetDimProcessId
            // in the default schema for every row.
            PrepareFunctions(source, target);
            TruncateTable(target);
            ExecuteSingleQuery(target, GetFactClosedCases(source));
        }

        public void PostProcess(CConfiguration target)
        {
            // PostProcess needs FillFact to have run first, since an UPDATE over an empty table
            // changes nothing.
            UpdateFactTableMissingColumns(target);
        }

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            // ExtractData only runs FillFact; PostProcess is a separate step for the caller to
            // run.
            FillFact(source, target);
        }

        #endregion
    }
}
