/*
 * Rebuilds BADSWORKFLOW on an Oracle target on every run: the script truncates the table when it
 * has rows, then inserts every workflow joined to its class. ExtractData runs the script as is,
 * and PostProcess does nothing.
 */
using Prirenor.DA;
using Prirenor.Settings;

namespace Prirenor.DataStore.Extract
{
	class BaDsProcessOracle: DimensionBase, IDimension,
		IExtractData
	{
		/// <summary>
		/// The inner join drops workflows that have no matching WFCLASS row. idCreationDate uses
		/// the same year*1000000 + month*10000 + day*100 key as the date dimension.
		/// </summary>
		internal const string script =
			@"
BEGIN
EXECUTE IMMEDIATE '
DECLARE
   HasRows NUMBER(10);
BEGIN 
   SELECT COUNT(1) INTO HasRows FROM BADSWORKFLOW;
   IF (HasRows > 0) THEN
   EXECUTE IMMEDIATE ''TRUNCATE TABLE BADSWORKFLOW'';
END IF;

INSERT INTO BADSWORKFLOW
SELECT w.idWorkflow as idWorkflow,
        w.guidWorkflow as guidWorkflow,
        w.wfActive as wfActive,
        w.wfVersion as wfVersion,
        (TO_NUMBER(TO_CHAR(w.wfCreationDate,''YYYY''))*1000000) +
        (TO_NUMBER(TO_CHAR(w.wfCreationDate, ''MM''))*10000) +
        (TO_NUMBER(TO_CHAR(w.wfCreationDate, ''DD''))*100) AS idCreationDate,
       wfCreationDate,
       w.wfEstimatedDuration as wfEstimatedDuration,
        wf.idWfClass as idWfClass,
        wf.guidWFClass as guidWFClass,
        wf.wfClsDisplayName as wfClsDisplayName
FROM WORKFLOW w
INNER JOIN WFCLASS wf ON wf.idWfClass = w.idWFClass;
COMMIT;
END;
';
END; 
";
		public void ExtractData(CConfiguration source, CConfiguration target)
		{
			ExecuteSingleQuery(target, script);
		}

		public void PostProcess(CConfiguration target)
		{
		}

		protected override string DimName
		{
			get { return "BADSWORKFLOW"; }
		}
	}
}
