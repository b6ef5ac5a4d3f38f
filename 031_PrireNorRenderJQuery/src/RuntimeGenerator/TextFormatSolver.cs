/*
 * Resolves a text-format metavalue into a JSON string of style settings. SolveMetavalue takes the
 * value LocatePath returns for it under the render's "properties". For a JSON object it copies
 * seven known style keys into a new object through addValue and serializes that; for null it
 * returns an empty string, and for anything else it returns ToString.
 */
using PrireNor.EntityManager;

using PrireNor.Resources;
using PrireNor.WFES;
using PrireNor.Cache;
using Prirenor.Settings;
using PrireNor.Util;
using Prirenor.Metadata;

using System.Web.UI.WebControls;
using System.Web;

using Prirenor.Trace;



namespace PrireNor.Render.JQuery.RuntimeGenerator
{
    /// <summary>
    /// Resolves a TextFormat metavalue
    /// </summary>
    public class TextFormatSolver : MetavalueSolver
    {
        #region Constructors
        /// <summary>
        /// Creates an instance of TextFormatSolver
        /// </summary>
        /// <param name="decisionTable"></param>
        public TextFormatSolver(DecisionTableDefinition decisionTable)
            : base(decisionTable)
        { 
        }
        #endregion Constructors
        /// <summary>
        /// Copies one key from properties to obj only when present, so absent styles are left out
        /// of the output instead of appearing as empty entries.
        /// </summary>
        private void addValue(Prirenor.UtilCommon.JSON.JSONObject obj, Prirenor.UtilCommon.JSON.JSONObject properties, string property)
        {
             if (properties.has(property))
            {
                obj.put(property, properties.get(property));
            }
        }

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
                // Building a fresh object drops any keys beyond the seven listed, e.g.
                // {"size":12,"bold":true,"font":"x"} yields an object with only size and bold.
                Prirenor.UtilCommon.JSON.JSONObject generatedProperties = new Prirenor.UtilCommon.JSON.JSONObject();
                this.addValue(generatedProperties, refpathAsMap, "size");
                this.addValue(generatedProperties, refpathAsMap, "bold");
                this.addValue(generatedProperties, refpathAsMap, "italic");
                this.addValue(generatedProperties, refpathAsMap, "underline");
                this.addValue(generatedProperties, refpathAsMap, "strikethru");
                this.addValue(generatedProperties, refpathAsMap, "color");
                this.addValue(generatedProperties, refpathAsMap, "background");
                
                return generatedProperties.ToString();
            }

            // A missing value gives an empty string rather than failing on ToString.
            if (refpath == null)
            {
                return string.Empty;
            }
            return refpath.ToString();
        }
        #endregion
    }
}
