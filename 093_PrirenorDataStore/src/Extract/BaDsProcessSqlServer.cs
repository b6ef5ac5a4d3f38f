/*
 * Rebuilds BADSWORKFLOW in full on every run. It empties the table when it holds rows, then copies
 * each workflow joined to its class, with the creation date also given as a year*1000000 +
 * month*10000 + day*100 key.
 */
using Prirenor.DA;


namespace Prirenor.DataStore.Extract
{
    /// <summary>
    /// Unlike the closed-case extracts, this one does not append: each run replaces all rows, so
    /// workflows removed from the source disappear here too.
    /// </summary>
    internal class BaDsProcessSqlServer : DimensionBase, IDimension, IExtractData
    {

        /// <summary>
        /// Scrip
        /// </summary>
        internal const string script = @"IF EXISTS( SELECT * FROM BADSWORKFLOW) BEGIN     TRUNCATE TABLE BADSWORKFLOW END INSERT INTO BADSWORKFLOW SELECT	w.idWorkflow as idWorkflow,         w.guidWorkflow as guidWorkflow,         w.wfActive as wfActive,         w.wfVersion as wfVersion,         (DATEPART(YEAR, w.wfCreationDate)*1000000) +         (DATEPART(MONTH, w.wfCreationDate)*10000) +         (DATEPART(DAY, w.wfCreationDate)*100) AS idCreationDate,         wfCreationDate,        w.wfEstimatedDuration as wfEstimatedDuration,         wf.idWfClass as idWfClass,         wf.guidWFClass as guidWfClass,         wf.wfClsDisplayName as wfClsDisplayName FROM WORKFLOW w INNER JOIN WFCLASS wf ON wf.idWfClass = w.idWFClass";

        /// <summary>
        /// Execute query to insert
        /// </summary>
        /// <param name="source">source connection file</param>
        /// <param name="target">target connection file</param>
        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            // Runs on the target connection, reading WORKFLOW and WFCLASS by unqualified name.
            ExecuteSingleQuery(target, script);
        }

        public void PostProcess(CConfiguration target) {

        }

        protected override string DimName
        {
            get { return "BADSWORKFLOW"; }
        }
    }
}
