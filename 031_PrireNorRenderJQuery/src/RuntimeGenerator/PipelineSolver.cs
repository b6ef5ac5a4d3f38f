/*
 * A MetavalueSolver that reads a reference from the render's "properties" at the metavalue path,
 * found with the inherited LocatePath.
 */
using Prirenor.Injection;
using Prirenor.MD.Services.Rendering;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.Render.JQuery.RuntimeGenerator
{
  public class PipelineSolver : MetavalueSolver
  {
    public PipelineSolver(DecisionTableDefinition decisionTable)
        : base(decisionTable)
    {
    }

    /// <summary>
    /// A JSON object result yields its "baref"."ref" string; any other result is returned as its
    /// ToString text.
    /// </summary>
    public override string SolveMetavalue(JSONObject jsonRender, RenderSolution renderSolution, string metaValue)
    {
      var refProp = LocatePath(jsonRender.getJSONObject("properties"), metaValue);
      JSONObject refPropObj = refProp as JSONObject;
      if (refPropObj == null)
      {
        return refProp.ToString();
      }
      return refPropObj.getJSONObject("baref").getString("ref");
    }
  }
}
