/*
 * Declares a delegate that tests a JSON object and returns a boolean, plus an internal enum of
 * three section kinds.
 */
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Trace;
using PrireNor.WFES;
using Prirenor.UtilCommon.JSON;
using System.Web;
using System.Web.UI;
using Prirenor.UtilCommon;


namespace PrireNor.Render.JQuery.RuntimeGenerator
{
	internal delegate bool ConditionEvaluatorHandler(JSONObject valueToEvaluate);

	internal enum SectionType
	{
		Render,
		Result,
		Button
	}
}
