/*
 * Loads the open-case dimension in the same way as the closed one. ExtractData recreates
 * GetRadNumber, then inserts every case with CaseClosed = 0 from the source database's
 * VWBA_WFE_ALL_CASES view into DimOpenCase, with id, rad number and a NULL InternalState.
 * PostProcess fills the day, hour and minute duration columns from FactOpenCase with three
 * UpdateTable statements, so it depends on that fact table being loaded.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Full.Functions;
using System;

namespace Prirenor.DataStore.Extract.Full.Dimensions
{
    internal class OpenCase : DimensionBase, IDimension, IExtractData
    {
        #region Constants

        protected override string DimName
        {
            get { return "DimOpenCase"; }
        }

        #endregion

        #region Methods

        private void PrepareFunctions(CConfiguration source, CConfiguration target)
        {
            IFunction getRadNumberFunction = new GetRadNumber();

            getRadNumberFunction.RecreateFunction(source, target);
        }

        private string FillDimOpenCase(CConfiguration source)
        {
            // Placeholder {0} is the default schema and {1} the source database; the statement
            // runs on target and reaches the source by its three-part name.
            return String.Format (@"BEGIN 
                                     INSERT INTO DimOpenCase 
                                    (  
                                      Id,
                                    RadNumber, 
                             InternalState 
                          ) 
                                  SELECT 
                                     Idcase, 
                                 radNumber, 
                             NULL caseStateName 
                 FROM   {1}.{0}.VWBA_WFE_ALL_CASES 
                        WHERE CaseClosed = 0 
                                    ORDER  BY Idcase 
                    END 
                                    ", DefaultSchema, source.Database);
        }

        private void UpdateDimMissingColumns(CConfiguration target)
        {
            // Each update pairs a DimOpenCase duration column with one FactOpenCase column, with
            // DimOpenCase.Id and FactOpenCase.Id as keys; they run in day, hour, minute order.
            string updateDimOpenCaseDurationDays = UpdateTable("DimOpenCase.DurationDays", "DimOpenCase.Id", "FactOpenCase", "DurationDays", "FactOpenCase.Id");
            string updateDimOpenCaseDurationHours = UpdateTable("DimOpenCase.DurationHours", "DimOpenCase.Id", "FactOpenCase", "DurationHour", "FactOpenCase.Id");
            string updateDimOpenCaseDurationMinutes = UpdateTable("DimOpenCase.DurationMinutes", "DimOpenCase.Id", "FactOpenCase", "DurationMinutes", "FactOpenCase.Id");

            ExecuteSingleQuery(target, updateDimOpenCaseDurationDays);
            ExecuteSingleQuery(target, updateDimOpenCaseDurationHours);
            ExecuteSingleQuery(target, updateDimOpenCaseDurationMinutes);
        }

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            // GetRadNumber is recreated on every run, before the insert.
            PrepareFunctions(source, target);
            ExecuteSingleQuery(target, FillDimOpenCase(source));
        }

        public void PostProcess(CConfiguration target)
        {
            UpdateDimMissingColumns(target);
        }

        #endregion
    }
}
