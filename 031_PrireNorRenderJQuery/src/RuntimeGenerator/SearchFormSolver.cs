/*
 * Resolves a search-form metavalue from the value LocatePath returns for it under the render's
 * "properties" object. Unlike the object-based solvers, it looks for a JSON array of field entries
 * and returns the "baref" "ref" of the first entry. Anything else is returned through ToString.
 */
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
    /// Resolves searchform-metavalue
    /// </summary>
    public class SearchFormSolver : MetavalueSolver
    {
        #region Constructors
        /// <summary>
        /// Creates an instance of SearchFormSolver
        /// </summary>
        /// <param name="dtDef"></param>
        public SearchFormSolver(DecisionTableDefinition dtDef) : base(dtDef)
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

            Prirenor.UtilCommon.JSON.JSONArray refpathList = refpath as Prirenor.UtilCommon.JSON.JSONArray;

            // Only element 0 is read: for [{"baref":{"ref":"F1"}},{"baref":{"ref":"F2"}}] the
            // result is "F1", and later fields are ignored.
            if (refpathList != null)
            {
                Prirenor.UtilCommon.JSON.JSONObject fieldsInformation = refpathList.getJSONObject(0);
                return fieldsInformation.getJSONObject("baref").getString("ref");
            }
            // A JSON object here is not unwrapped; it is returned in its ToString form.
            return (refpath.ToString());
        }
        #endregion
    }
}
