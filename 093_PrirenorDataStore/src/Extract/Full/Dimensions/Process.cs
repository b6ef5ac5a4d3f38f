/*
 * Copies process versions into BADSWORKFLOW by joining WORKFLOW to WFCLASS on the class id, in one
 * INSERT ... SELECT run on the target connection; PostProcess does nothing.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract.Full.Dimensions
{
    internal class Process : DimensionBase, IDimension, IExtractData
    {
        #region Constants

        protected override string DimName
        {
            get { return "BADSWORKFLOW"; }
        }

        #endregion

        #region Methods

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            ExecuteSingleQuery(target, FillDimProcess());
        }

        public void PostProcess(CConfiguration target)
        {
        }

        private string FillDimProcess()
        {
            // With no column list, the select order must match BADSWORKFLOW's column order.
            // creationDate uses the same year*1000000 + month*10000 + day*100 layout as the date
            // dimension ids.
            return @"INSERT INTO BADSWORKFLOW SELECT	w.idWorkflow as id, 
         w.guidWorkflow as guid, 
         w.wfActive as active, 
         w.wfVersion as version, 
         (DATEPART(YEAR, w.wfCreationDate)*1000000) + 
         (DATEPART(MONTH, w.wfCreationDate)*10000) + 
         (DATEPART(DAY, w.wfCreationDate)*100) AS creationDate, 
         w.wfEstimatedDuration as estimatedDuration, 
         wf.idWfClass as idClass, 
         wf.guidWFClass as guidClass, 
         wf.wfClsDisplayName as processName FROM WORKFLOW w INNER JOIN WFCLASS wf ON wf.idWfClass = w.idWFClass";
        }

        #endregion
    }
}
