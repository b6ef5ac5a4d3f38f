/*
 * Deletes a graphic analysis cube by id and replies with an empty JSON object. Static helpers
 * offer listing and bulk deletion by stored query form; each helper creates its own
 * CGraphicAnalysisManager.
 */
using System;
using System.Collections;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Logger;
using PrireNor.WFES.Query.GraphicAnalysis;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.AJAX.Action.GraphicAnalysis
{
	/// <summary>
	/// DeleteCubeAction
	/// </summary>
	public class DeleteCubeAction : AJAXAction {
		
		public DeleteCubeAction(CSite context):base(context){
		}

		override public JSONObject execute(Hashtable htParams )
		{
			// Without idCube nothing is deleted and null is returned. A non-numeric value throws
			// FormatException from int.Parse.
			if(htParams["idCube"] != null){
				DeleteCube(int.Parse(htParams["idCube"].ToString()));
			}
			else{
				return null;
			}
			return Serialize();
		}

		public static void DeleteCube(int idCube)
		{
			CGraphicAnalysisManager GImanager = new CGraphicAnalysisManager();
			GImanager.DeleteCube(idCube);
		}
		
		public static ArrayList GetCubes(int idStoredQueryForm)
		{
			CGraphicAnalysisManager GImanager = new CGraphicAnalysisManager();
			return GImanager.GetCubes(idStoredQueryForm, false);
		}
		
		public static JSONObject Serialize()
		{
			return new JSONObject();
		}

		public static void DeleteCubesOfStoredQueryForm(int idStoredQueryForm)
		{
			CGraphicAnalysisManager GImanager = new CGraphicAnalysisManager();
			GImanager.DeleteCubes(idStoredQueryForm, false);
		}

	}
}
