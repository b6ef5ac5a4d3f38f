/*
 * Maps a numeric action id to a new AJAXAction subclass bound to the given site. The constants are
 * the ids, and GetAction switches on them. Each call builds one fresh handler, so no handler state
 * is shared between requests.
 */
using System;
using PrireNor.UI.WFBase;
using PrireNor.UI.AJAX.Action;
using PrireNor.UI.AJAX.Action.GraphicAnalysis;
using PrireNor.UI.AJAX.Action.WorkPortal;
using PrireNor.UI.AJAX.Action.BusinessPolicies;
using PrireNor.UI.AJAX.Action.Render;
using PrireNor.UI.AJAX.Action.Asynch;
using PrireNor.UI.AJAX.Action.ContentManager;

namespace PrireNor.UI.AJAX
{
	/// <summary>
	/// Description about AJAXActionFactory
	/// </summary>
	public class AJAXActionFactory	{
		
		#region ACTION_MENU
		/// <summary>
		/// Each constant that appears as a case label in GetAction must keep a value distinct from
		/// the other case constants, or the switch will not compile.
		/// </summary>
		public const int SearchUser = 1;
		
		public const int GetDimensionDataAction = 2;
		public const int DeleteCubeAction =3;
		public const int GetGraphicalAnalysisDataAction = 50;
		public const int CloseWindow = 99;
		public const int AddCustomFolderAction = 4;//addCustomFolder
		public const int RemoveCustomFolderAction = 5;//removeCustomFolder
		public const int RemoveSmartFolderAction = 6;//removeSmartFolder


		//Atributos
		public const int GetRelatedEntityValuesAction=10;

		//Constants
		public const int GetConstantDefinitionAction = 12;
		public const int SaveConstantDefinitionAction = 13;

		#region Graphic Reporter GR
		//Charts
		public const int GRDimension_GetMembers = 1201;

		//User queries
		public const int GRUserQuery_Delete = 1612;

		//Analytics
		public const int Analytics_SaveCustomPhase = 1613;
		public const int Analytics_DeleteCustomPhase = 1614;
        public const int Analytics_GetAnalysisResult = 1616;
        public const int Analytics_SensorEditAction = 1617;

		/// <summary>
		/// None of the ids in this graphic reporter group appear as cases in GetAction. Passing any
		/// of them, for example 1650, ends in the unknown-action exception.
		/// </summary>
		public const int GRDimensionOperation = 1650;
		public const int GREntityChildNodes = 1651;
		public const int GRDimension_SearchMembers = 1652;
		public const int GRDimensionChildMembers = 1653;
		#endregion
		#endregion

		#region RENDER
		public const int InsertBusinessKey = 2000;
		#endregion

		#region BusinessPolicies
		public const int BP_GetVocabularyTree = 2001;
		public const int BP_GetPolicyVersionTree = 2002;
		public const int BP_GetContextDefinitionsTree = 2003;
		public const int BP_GetDefinition = 2004;
		public const int BP_GetOperator = 2005;
		public const int BP_GetFunction = 2006;
		public const int BP_ResetOverride = 2007;
		public const int BP_GetPolicyItemOnDemand = 2008;
		#endregion

		#region Asynch Processes
		public const int Asynch_GetCurrentExecution = 3000;
		#endregion

		#region ContentManager

		/// <summary>
		/// Content manager ids run from 4000 to 4003. Each handler parses the same request fields
		/// through ContentManagerBaseAction and differs only in the content manager call it makes.
		/// </summary>
		public const int CM_DeleteFile = 4000;
		public const int CM_CheckOut = 4001;
		public const int CM_CancelCheckOut = 4002;
		public const int CM_EditFile = 4003;

		#endregion

		#region Public methods
		/// <summary>
		/// GetAction
		/// </summary>
		/// <param name="iAction"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public AJAXAction GetAction( int iAction, CSite context ){
			AJAXAction action = null;
			
			// Example: iAction 2002 matches BP_GetPolicyVersionTree and yields a
			// GetPolicyVersionTree for this site. Case order does not matter because each label is
			// a distinct constant.
			switch(iAction){
				case SearchUser:
					action = new SearchUserAction(context);
					break;
				case GetDimensionDataAction:
					action = new GetDimensionDataAction(context);
					break;
				case DeleteCubeAction:
					action = new DeleteCubeAction(context);
					break;
				case AddCustomFolderAction:
					action = new AddCustomFolderAction(context);
					break;
				case RemoveCustomFolderAction:
					action = new RemoveCustomFolderAction(context);
					break;
				case RemoveSmartFolderAction:
					action = new RemoveSmartFolderAction(context);
					break;
				case GetRelatedEntityValuesAction:
					action = new GetRelatedEntityValuesAction(context);
					break;

				case GetConstantDefinitionAction:
					action = new GetConstantDefinitionAction(context);
					break;
				case SaveConstantDefinitionAction:
					action = new SaveConstantDefinitionAction(context);
					break;											
				case BP_GetVocabularyTree:
					action = new GetVocabularyTree(context);
					break;
				case BP_GetPolicyVersionTree:
					action = new GetPolicyVersionTree(context);
					break;
				case BP_GetContextDefinitionsTree:
					action = new GetContextDefinitionsTreeAction(context);
					break;
				case BP_GetDefinition:
					action = new GetDefinitionAction(context);
					break;
				case BP_GetOperator:
					action = new GetOperatorAction(context);
					break;
				case BP_GetFunction:
					action = new GetFunctionAction(context);
					break;
				case BP_ResetOverride:
					action = new ResetOverrideAction(context);
					break;
				case BP_GetPolicyItemOnDemand:
					action = new GetPolicyItemOnDemand(context);
					break;
				case GetGraphicalAnalysisDataAction:
					action = new GetGraphicalAnalysisDataAction(context);
					break;
				case InsertBusinessKey:
					action = new InsertBusinessKeyAction(context);
					break;
				case Asynch_GetCurrentExecution:
					action = new GetAsynchExecutionAction(context);
					break;
				// Id 99 maps to the session-closing handler, whose execute returns null rather
				// than a JSON object.
				case CloseWindow:
					action = new ClosePrireNorSessionAction(context);
					break;
				case CM_DeleteFile:
					action = new ContentManagerDeleteAction(context);
					break;
				case CM_CheckOut:
					action = new ContentManagerCheckOutAction(context);
					break;
				case CM_CancelCheckOut:
					action = new ContentManagerCancelCheckOutAction(context);
					break;
				case CM_EditFile:
					action = new ContentManagerEditAction(context);
					break;
				// Any id without a case throws AJAXActionException naming that id, for example
				// "Unknown Action, id:7". This covers 0, negative numbers and ids declared above
				// without a case. Every case assigns a new handler, so GetAction never returns
				// null.
				default:
					throw new AJAXActionException("Unknown Action, id:"+iAction);
			}
			return action;
		}		
		#endregion
	}
}
