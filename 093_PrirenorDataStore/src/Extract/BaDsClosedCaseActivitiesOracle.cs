/*
 * Loads closed-case work items into BADSCLOSEDCASEACTIVITIES on an Oracle target. ExtractData asks
 * the working-time helper for the hours in a working day from the source configuration, writes
 * that number into the script, and runs the script on the target in one transaction through
 * ExecuteSingleQuery. Only work items whose case is not yet in BADSCLOSEDCASES are read, so this
 * run has to come before that table is filled for the same cases, which is why
 * BaDsClosedCasesOracle calls it first. PostProcess does nothing.
 */
using System;
using System.Globalization;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DataStore.WorkingTimeSchema;

namespace Prirenor.DataStore.Extract
{
	class BaDsClosedCaseActivitiesOracle : DimensionBase,IDimension, 
		IExtractData
	{
		/// <summary>
		/// Supplies the hours per working day used for the day-duration column; it is set once in
		/// the constructor.
		/// </summary>
		private IWorkingTimeSchemaHelper _timeSchemaHelper;

		/// <summary>
		/// Script para la extracción oracle de los datos a la dimensión de Actividades de casos cerrados
		/// </summary>
		internal const string script = @"
BEGIN 
INSERT INTO BADSCLOSEDCASEACTIVITIES 
SELECT wi.idWorkItem AS idWorkitem,
       wi.guidWorkitem AS guidWorkitem,
       (TO_NUMBER(TO_CHAR(wi.wientrydate, 'YYYY'))*1000000) +
       (TO_NUMBER(TO_CHAR(wi.wientrydate, 'MM'))*10000) +
       (TO_NUMBER(TO_CHAR(wi.wientrydate, 'DD'))*100) AS idEntryDate,
       (TO_NUMBER(TO_CHAR(wi.wiestimatedsolutiondate, 'YYYY'))*1000000) +
       (TO_NUMBER(TO_CHAR(wi.wiestimatedsolutiondate, 'MM'))*10000) +
       (TO_NUMBER(TO_CHAR(wi.wiestimatedsolutiondate, 'DD'))*100) AS idEstimatedSolutionDate,       
       (TO_NUMBER(TO_CHAR(wi.wisolutiondate, 'YYYY'))*1000000) +
       (TO_NUMBER(TO_CHAR(wi.wisolutiondate, 'MM'))*10000) +
       (TO_NUMBER(TO_CHAR(wi.wisolutiondate, 'DD'))*100) AS idSolutionDate,
       wi.wientrydate AS wientrydate,
       wi.wiestimatedsolutiondate AS wiestimatedsolutiondate,
      wi.wisolutiondate AS wisolutiondate,
       wfc.idWorkflow AS idWorkflow,
       w.guidWorkflow AS guidWorkflow,
       wilog.idUser AS idUser,
       wfu.guidUser AS guidUser,
       wfc.idCase AS idCase,
       wfc.caseGUID AS guidCase,
      wi.idTask AS idTask,
       t.guidTask AS guidTask,
       wilog.idState AS idState,
       wi.widuration AS widuration,
       wi.widuration / 60 AS durationhours,
       wi.widuration / ( 60 * {WORKINGHOURS} ) AS durationdays
FROM(
    SELECT *
    FROM VWBA_WFE_WORKITEMCL
    WHERE idcase IN
    (
        SELECT wfcl.idcase
        FROM VWBA_WFE_WFCASECL wfcl
        WHERE wfcl.idCase NOT IN ( SELECT idCase FROM BADSCLOSEDCASES)
    )) wi
INNER JOIN VWBA_WFE_WFCASECL wfc ON wfc.idCase = wi.idCase
INNER JOIN WISTATELOG wilog ON wilog.idWorkItem = wi.idWorkItem
INNER JOIN WORKFLOW w ON wfc.idWorkflow = w.idWorkflow
INNER JOIN TASK t ON wi.idTask = t.idTask
INNER JOIN WFUSER wfu ON wilog.idUser = wfu.idUser
WHERE wilog.idState IN (4,7);
END; 
";

		public BaDsClosedCaseActivitiesOracle(IWorkingTimeSchemaHelper timeSchemaHelper)
		{
			this._timeSchemaHelper = timeSchemaHelper;
		}

		protected override string DimName
		{
			get { return "BADSCLOSEDCASEACTIVITIES"; }
		}

		public void ExtractData(CConfiguration source, CConfiguration target)
		{
			double hoursDay = _timeSchemaHelper.GetHoursDayWithSchema(source);
			// InvariantCulture keeps a dot as the decimal separator, so 7.5 hours is written into
			// the SQL as 7.5 and not as a comma form the parser would reject.
			string query = BaDsClosedCaseActivitiesOracle.script.Replace("{WORKINGHOURS}", hoursDay.ToString(CultureInfo.InvariantCulture));
			ExecuteSingleQuery(target, query);
		}

		public void PostProcess(CConfiguration target)
		{
		}
	}
}
