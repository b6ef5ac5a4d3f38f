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
    /// Resolves json-metavalue
    /// </summary>
    public class JsonSolver : MetavalueSolver
    {
        #region Constructors
        /// <summary>
        /// Creates an instance of JsonSolver
        /// </summary>
        /// <param name="decisionTable"></param>
        public JsonSolver(DecisionTableDefinition decisionTable)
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
            // The path must lead to a JSON object. Anything else becomes null after the cast, and
            // ToString then throws.
            return (this.LocatePath(jsonRender.getJSONObject("properties"), metaValue) as Prirenor.UtilCommon.JSON.JSONObject).ToString();
        }
        #endregion
    }
}
