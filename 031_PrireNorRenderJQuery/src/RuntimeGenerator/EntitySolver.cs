/*
 * Resolves an entity metavalue to a string from whatever LocatePath returns for it under the
 * render's "properties" object. A JSON object yields the "ref" text of its "baref" child, and any
 * other value is returned through ToString.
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
    /// Resolves entity-metavalue
    /// </summary>
    public class EntitySolver : MetavalueSolver
    {
        #region Constructors
        /// <summary>
        /// Creates an instance of EntitySolver
        /// </summary>
        /// <param name="decisionTable"></param>
        public EntitySolver(DecisionTableDefinition decisionTable)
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
            // Only the "properties" part of the render is searched; the rest of jsonRender and
            // renderSolution are not used here.
            object refpath = LocatePath(jsonRender.getJSONObject("properties"), metaValue);
            Prirenor.UtilCommon.JSON.JSONObject refpathAsMap = refpath as Prirenor.UtilCommon.JSON.JSONObject;
            // For {"baref":{"ref":"E1"}} the result is "E1"; the object's other keys are ignored.
            if (refpathAsMap != null)
            {
                Prirenor.UtilCommon.JSON.JSONObject child = refpathAsMap.getJSONObject("baref");
                return (child.getString("ref"));
            }
            // A plain value passes through unchanged as text, e.g. a string "Order" returns
            // "Order".
            return (refpath.ToString());
        }
        #endregion
    }
}
