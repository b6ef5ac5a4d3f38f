/*
 * Loads closed cases that are not yet present into BADSCLOSEDCASES on an Oracle target, after
 * first loading their work-item activities. The activity script selects only cases missing from
 * BADSCLOSEDCASES, so running it after this insert would find nothing for the new cases;
 * ExtractData therefore calls BaDsClosedCaseActivitiesOracle first. The two steps run in separate
 * transactions, and each reads the working-day hours from the source.
 */
using System.Globalization;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DataStore.WorkingTimeSchema;

namespace Prirenor.DataStore.Extract
{
	class BaDsClosedCasesOracle : DimensionBase, IDimension,
		IExtractData
	{
		protected override string DimName => "BADSCLOSEDCASES";

		/// <summary>
		/// Script para la extracción oracle de los datos a la dimensión de Casos cerrados
		/// </summary>
		internal const string script = @"
BEGIN 
INSERT INTO BADSCLOSEDCASES
SELECT oc.idcase AS idCase,
       oc.CaseGUID AS guidCase,
       (TO_NUMBER(TO_CHAR(oc.cascreationdate, 'YYYY'))*1000000) +
       (TO_NUMBER(TO_CHAR(oc.cascreationdate, 'MM'))*10000) +
       (TO_NUMBER(TO_CHAR(oc.cascreationdate, 'DD'))*100) AS idCreationDate,
       (TO_NUMBER(TO_CHAR(oc.cassolutiondate, 'YYYY'))*1000000) +
       (TO_NUMBER(TO_CHAR(oc.cassolutiondate, 'MM'))*10000) +
       (TO_NUMBER(TO_CHAR(oc.cassolutiondate, 'DD'))*100) AS idSolutionDate,
       (TO_NUMBER(TO_CHAR(oc.casestimatedsolutiondate, 'YYYY'))*1000000) +
       (TO_NUMBER(TO_CHAR(oc.casestimatedsolutiondate, 'MM'))*10000) +
       (TO_NUMBER(TO_CHAR(oc.casestimatedsolutiondate, 'DD'))*100) AS idEstimatedSolutionDate,
       oc.cascreationdate AS cascreationdate,
       oc.cassolutiondate AS cassolutiondate,
       oc.casestimatedsolutiondate AS casestimatedsolutiondate,
       oc.idcreatoruser AS idCreatorUser,
       wfu.guidUser AS guidCreatorUser,
      oc.idWorkflow  AS idWorkflow,
       w.guidWorkflow AS guidWorkflow,
       oc.idCaseState AS idCaseState,
       oc.duration  AS  duration,
       oc.duration/60  AS  durationhours,
       oc.duration/(60*{WORKINGHOURS}) AS  durationdays,
       oc.radNumber AS radnumber,
      oc.CaseClosed AS caseClosed,
       oc.hasCaseNumber AS hasCaseNumber
FROM  VWBA_WFE_WFCASECL oc
INNER JOIN WORKFLOW w ON oc.idWorkflow = w.idWorkflow
INNER JOIN WFUSER wfu ON oc.idCreatorUser = wfu.idUser
WHERE oc.idCase NOT IN ( SELECT idCase FROM BADSCLOSEDCASES); 
COMMIT; END;";
		public BaDsClosedCasesOracle(IWorkingTimeSchemaHelper timeSchemaHelper)
		{
			_timeSchemaHelper = timeSchemaHelper;
		}

		readonly IWorkingTimeSchemaHelper _timeSchemaHelper;

		public void ExtractData(CConfiguration source, CConfiguration target)
		{
			// The activity extractor gets the same helper, so both tables are built with the same
			// hours per day.
			BaDsClosedCaseActivitiesOracle closedCaseActivitiesOracle = new BaDsClosedCaseActivitiesOracle(this._timeSchemaHelper);
			closedCaseActivitiesOracle.ExtractData(source, target);
			double hoursDay = _timeSchemaHelper.GetHoursDayWithSchema(source);
			string query = BaDsClosedCasesOracle.script.Replace("{WORKINGHOURS}", hoursDay.ToString(CultureInfo.InvariantCulture));
			ExecuteSingleQuery(target, query);
		}

		public void PostProcess(CConfiguration target)
		{

		}
	}
}
