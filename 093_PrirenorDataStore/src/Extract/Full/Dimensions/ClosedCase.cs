/*
 * Loads the closed-case dimension. ExtractData recreates the GetRadNumber function, then copies
 * every case flagged CaseClosed = 1 from the source database's case view into DimClosedCase,
 * keeping id and rad number and leaving InternalState NULL. PostProcess later runs three
 * UpdateTable statements that name FactClosedCase, copying day, hour and minute durations into the
 * dimension, so that fact table must be filled first.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Full.Functions;
using System;

namespace Prirenor.DataStore.Extract.Full.Dimensions
{
    internal class ClosedCase : DimensionBase, IDimension, IExtractData
    {
        #region Constants

        protected override string DimName
        {
            get { return "DimClosedCase"; }
        }

        #endregion

        #region Methods

        private void PrepareFunctions(CConfiguration source, CConfiguration target)
        {
            IFunction getRadNumberFunction = new GetRadNumber();

            getRadNumberFunction.RecreateFunction(source, target);
        }

        private string FillDimClosedCase(CConfiguration source)
        {
            // {1}.{0} expands to the source database and the default schema, so the insert, run on
            // the target connection, reads the source view by its three-part name.
            return String.Format(@"BEGIN 
                                   INSERT INTO DimClosedCase  
                                    (
                                     Id, 
                                   RadNumber,
                            InternalState
                         ) 
                                 SELECT 
                                    Idcase,
                               radNumber,
                            NULL	caseStateName
             FROM   {1}.{0}.VWBA_WFE_ALL_CASES
                        WHERE CaseClosed = 1
                                   ORDER  BY Idcase
                    END 
                                    ", DefaultSchema, source.Database);
        }

        private void UpdateDimMissingColumns(CConfiguration target)
        {
            // The three statements differ only in unit; each pairs a DimClosedCase duration column
            // with a FactClosedCase column, with the two Id columns as keys.
            string updateDimClosedCaseDurationDays= UpdateTable("DimClosedCase.DurationDays", "DimClosedCase.Id", "FactClosedCase", "DurationDays", "FactClosedCase.Id");
            string updateDimClosedCaseDurationHours = UpdateTable("DimClosedCase.DurationHours", "DimClosedCase.Id", "FactClosedCase", "DurationHour", "FactClosedCase.Id");
            string updateDimClosedCaseDurationMinutes = UpdateTable("DimClosedCase.DurationMinutes", "DimClosedCase.Id", "FactClosedCase", "DurationMinutes", "FactClosedCase.Id");

            ExecuteSingleQuery(target, updateDimClosedCaseDurationDays);
            ExecuteSingleQuery(target, updateDimClosedCaseDurationHours);
            ExecuteSingleQuery(target, updateDimClosedCaseDurationMinutes);
        }

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            PrepareFunctions(source, target);
            ExecuteSingleQuery(target, FillDimClosedCase(source));
        }

        public void PostProcess(CConfiguration target)
        {
            // An UPDATE on an empty DimClosedCase changes nothing, so ExtractData has to run
            // before this.
            UpdateDimMissingColumns(target);
        }

        #endregion
    }
}
