/*
 * Resolves a filter metavalue from the value LocatePath returns for it under the render's
 * "properties" object. A JSON object yields its "filter" text only when the metavalue mentions
 * bafilter; otherwise the object produces an empty string. Non-object values are returned through
 * ToString.
 */
using System;


using PrireNor.EntityManager;

using PrireNor.Resources;
using PrireNor.WFES;
using PrireNor.Cache;
using Prirenor.Settings;
using PrireNor.Util;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities;

using System.Web.UI.WebControls;
using System.Web;

using Prirenor.Trace;



namespace PrireNor.Render.JQuery.RuntimeGenerator
{
    /// <summary>
    /// Resolves filter-metavalue
    /// </summary>
    public class FilterSolver : MetavalueSolver
    {
        #region Constructors
        /// <summary>
        /// Creates an instance of FilterSolver
        /// </summary>
        /// <param name="decisionTable"></param>
        public FilterSolver(DecisionTableDefinition decisionTable)
            : base(decisionTable)
        { 
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Resolves metavalue for this provider
        /// </summary>
        /// <param name="jsonRender"></param>
        /// <param name="renderSolution"></param>
        /// <param name="metaValue"></param>
        /// <returns></returns>
        public override string SolveMetavalue(Prirenor.UtilCommon.JSON.JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
        {	
  			 object refpath = LocatePath(jsonRender.getJSONObject("properties"), metaValue);
            Prirenor.UtilCommon.JSON.JSONObject refpathAsMap = refpath as Prirenor.UtilCommon.JSON.JSONObject;
            if (refpathAsMap != null)
            {
                // Both checks are needed: with metaValue "x.bafilter" and {"filter":"Active = 1"}
                // the result is "Active = 1". The same object under a metavalue without bafilter,
                // or an object lacking "filter", gives "".
                if (metaValue.Contains("bafilter") && refpathAsMap.has("filter"))
                {
                    return refpathAsMap.getString("filter");
                }
                else
                {
                    return "";
                }
            }
            // Non-object values, such as a plain string, are returned as text.
            return (refpath.ToString());
        }
        #endregion
    }
}
