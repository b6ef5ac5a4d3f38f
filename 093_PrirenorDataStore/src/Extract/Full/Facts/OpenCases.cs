/*
 * Loads FactOpenCase from the source database's open-case view, vwba_wfe_wfcase, in one INSERT ...
 * SELECT run on target. FillFact recreates GetDimProcessId and GetOpenCaseState and clears the
 * fact table, with constraints switched off around the truncate. It then records the current time
 * in BaseDate and inserts one row per open case. PostProcess runs three UpdateTable statements
 * that name estimated-duration columns and DimProcess, so the fact rows must be in place first.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Full.Functions;

using System;
using System.Globalization;

namespace Prirenor.DataStore.Extract.Full.Facts
{
    internal class OpenCases : FactBase, IFact, IExtractData
    {
        #region Constants

        protected override string FactName
        {
            get { return "FactOpenCase"; }
        }

        #endregion

        #region Methods

        private string GetFactOpenCases(CConfiguration source)
        {
            // Date ids follow year*1000000 + month*10000 + day*100 + hour, so hour 9 of month 3,
            // day 15 in year Y gives Y*1000000 + 31509. Duration stays in minutes and is split
            // into hours (/60) and eight-hour days (/(60*8)): 480 minutes gives 8 hours, 1 day and
            // 1 squared day. {0} is the default schema for both GetDimProcessId and the view, and
            // {1} is the source database.
            return String.Format(@"INSERT INTO FactOpenCase 	
                                                            SELECT   oc.idcase	                        as	caseid,
                                                                     oc.idcase	                        as	caseidcase,
                                                                    (DATEPART(YEAR, oc.cascreationdate)*1000000) +
                                                                     (DATEPART(MONTH, oc.cascreationdate)*10000) +
                                                                     (DATEPART(DAY, oc.cascreationdate)*100) +
                                                                     (DATEPART(HOUR, oc.cascreationdate))	        as	caseidcreationdate,
                                                                     (DATEPART(YEAR, oc.casestimatedsolutiondate)*1000000) +
                                                                     (DATEPART(MONTH, oc.casestimatedsolutiondate)*10000) +
                                                                     (DATEPART(DAY, oc.casestimatedsolutiondate)*100) +
                                                                     (DATEPART(HOUR, oc.casestimatedsolutiondate))	as caseidsolutiondate,
                                                                     (DATEPART(YEAR, oc.cassolutiondate)*1000000) +
                                                                     (DATEPART(MONTH, oc.cassolutiondate)*10000) +
                                                                     (DATEPART(DAY, oc.cassolutiondate)*100) +
                                                                     (DATEPART(HOUR, oc.cassolutiondate))	as caseidestimatedsolutiondate,
                                                                    idcreatoruser	as caseidcreator,
                                                                    {0}.GetDimProcessId(oc.idcase)	as caseidprocess,
                                                                    oc.duration   	        as durationminutes,
                                                                    oc.duration/60	        as durationhours,
                                                                    oc.duration/(60*8)      as durationdays,
                                                                    (oc.duration/(60*8))*(oc.duration/(60*8)) as durationdayssquared,
                                                                     NULL,
                                                                     NULL,
                                                                     NULL,
                                                                     oc.radNumber
                                                                    FROM   {1}.{0}.vwba_wfe_wfcase oc 
    ", DefaultSchema, source.Database);
        }

        private void PrepareFunctions(CConfiguration source, CConfiguration target)
        {
            IFunction getDimProcessIdFunction = new GetDimProcessId();
            IFunction getOpenCaseState = new GetOpenCaseState();

            // Both functions are recreated on target before the truncate, so the insert's per-row
            // GetDimProcessId call finds its definition.
            getDimProcessIdFunction.RecreateFunction(target, source);
            getOpenCaseState.RecreateFunction(target, source);
        }

        private void UpdateFactTableMissingColumns(CConfiguration target)
        {
            // Days, hours and minutes are updated by separate statements on target, each keyed on
            // the fact's IdProcess and DimProcess's DimId.
            string updateFactOpenCaseDurationTimeDays = UpdateTable("EstimatedDurationTimeDays", "IdProcess", "DimProcess", "EstimatedDurationDays", "DimId");
            string updateFactOpenCaseDurationTimeHours = UpdateTable("EstimatedDurationTimeHours", "IdProcess", "DimProcess", "EstimatedDurationHours", "DimId");
            string updateFactOpenCaseDurationTimeMinutes = UpdateTable("EstimatedDurationTimeMinutes", "IdProcess", "DimProcess", "EstimatedDurationMinutes", "DimId");

            ExecuteSingleQuery(target, updateFactOpenCaseDurationTimeDays);
            ExecuteSingleQuery(target, updateFactOpenCaseDurationTimeHours);
            ExecuteSingleQuery(target, updateFactOpenCaseDurationTimeMinutes);
        }

        public void FillFact(CConfiguration source, CConfiguration target)
        {
            PrepareFunctions(source, target);
            // Constraints are off only for the truncate and are back on before the insert.
            DisableConstraints(target);
            TruncateTable(target);
            EnableConstraints(target);
            // BaseDate is set to the current local time, formatted with the invariant culture,
            // just before the insert runs.
            BaseDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            ExecuteSingleQuery(target, GetFactOpenCases(source));
        }

        public void PostProcess(CConfiguration target)
        {
            UpdateFactTableMissingColumns(target);
        }

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            // ExtractData only runs FillFact; the duration updates wait for a separate PostProcess
            // call.
            FillFact(source, target);
        }

        #endregion
    }
}
