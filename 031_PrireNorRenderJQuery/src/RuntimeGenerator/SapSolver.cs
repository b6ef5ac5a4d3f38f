/*
 * Resolves metavalues the same way as PipelineSolver, finding the path in the render's
 * "properties" through the inherited LocatePath.
 */
using Prirenor.UtilCommon.JSON;

namespace PrireNor.Render.JQuery.RuntimeGenerator
{
  public class SapSolver : MetavalueSolver
  {
    public SapSolver(DecisionTableDefinition tableDef)
        : base(tableDef)
    {
    }

    /// <summary>
    /// An object result yields its "baref"."ref" string; anything else yields its ToString text.
    /// </summary>
    public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
    {
      var refProp = LocatePath(jsonRender.getJSONObject("properties"), metaValue);
      JSONObject refPropObj = refProp as JSONObject;
      if (refPropObj != null)
      {
        return refPropObj.getJSONObject("baref").getString("ref");
      }

      return refProp.ToString();
    }
  }
}
