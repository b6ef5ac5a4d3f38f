/*
 * Holds three parts of the analysis UI. The first is a dimension administration page that
 * localizes its buttons, labels and hidden message fields and fills a process dropdown from active
 * workflow classes. The second is an exception type whose four constructors each stamp the
 * UIAnalysis prefix. The third is a data analyzer facade that stores and reads cube definitions,
 * describes result tables as dimensions and measures, and runs queries either from a query form or
 * from key values parsed out of a cache key. Each facade method creates its own helpers, so no
 * state carries over between calls.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Resources;

using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;

using PrireNor.UI.WFBase;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.Facade;
using PrireNor.WFES.Query.GraphicAnalysis;
using PrireNor.Analysis.ClientFacade.PublicServices;
using PrireNor.Defs;
using PrireNor.Render.CaseList;
using Newtonsoft.Json.Linq;

namespace PrireNor.UI.Analysis
{
	/// <summary>
	/// Page Admin Dimensiones
	/// </summary>
	public class CDimensionEdit : PrireNor.UI.WFBiz.CSite
	{
		#region Web form fields

		protected System.Web.UI.WebControls.DropDownList ddlProcess;
		protected System.Web.UI.WebControls.Label lblFixedDimensions;
		protected System.Web.UI.WebControls.Label lblAdministrableDimensions;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnNewDimension;
		protected System.Web.UI.WebControls.Label lblDimPropertiesRead;
		protected System.Web.UI.WebControls.Label lblNameRead;
		protected System.Web.UI.WebControls.Label lblDisplayNameRead;
		protected System.Web.UI.WebControls.Label lblDescriptionRead;
		protected System.Web.UI.WebControls.Label lblProcessRead;
		protected System.Web.UI.WebControls.Label lblEntityPathRead;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnEdit;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnDelete;
		protected System.Web.UI.WebControls.Label lblDimPropertiesEdit;
		protected System.Web.UI.WebControls.Label lblNameEdit1;
		protected System.Web.UI.WebControls.Label lblDisplayNameEdit1;
		protected System.Web.UI.WebControls.Label lblDescriptionEdit1;
		protected System.Web.UI.WebControls.Label lblProcessEdit1;
		protected System.Web.UI.WebControls.Label lblEntityPathEdit1;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnApply;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnCancel;
		/// <summary>
		/// These hidden inputs send localized message text to the browser. LocalizeControls fills
		/// every one of them on each load.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidMsgNoChangesToSave;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidMsgIgnoreChanges;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidMsgConfirmDelete;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidMsgFillAllFields;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidMsgConfirmEdit;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidMsgOK;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidMsgCancel;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidMsgNoProcessEntity;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidMsgEntityPathTooLong;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidMsgMasterEntitiesNotAllowed;

		#endregion

		#region Web Form Designer generated code

		protected override void OnInit(EventArgs e)
		{
			// InitializeComponent runs before base.OnInit so that the Page_Load handler is
			// attached before the Load event is raised.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion
		
		/// <summary>
		/// There is no IsPostBack check, so localization and the dropdown rebinding both run on
		/// every request, postbacks included.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			LocalizeControls();
			FillWorkflowFilter();
		}

		/// <summary>
		/// Builds a two-column table from the active Process-type workflow classes and binds it to
		/// ddlProcess, one item per class in the order the service returns them.
		/// </summary>
		private void FillWorkflowFilter()
		{
			// Lists only active workflow classes of type Process.
			WfClassModel[] procesos = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IDimensionMetadataHelper>.Service.GetActiveWfClasses(EProcessType.Process);
			DataTable wfClassTable = new DataTable();
			wfClassTable.Columns.Add("idWfClass", typeof(string));
			wfClassTable.Columns.Add("wfDisplayName", typeof(string));

			for (int i = 0; i < procesos.Length; i++)
			{
				// Each item's value is a JSON text holding both the IdWfClass and the
				// IdProcessEntity, so one dropdown value carries two ids while the text shows only
				// DisplayName.
				var jsonParameters = new Prirenor.UtilCommon.JSON.JSONObject();
                jsonParameters.put("IdWfClass", procesos[i].Id);
                jsonParameters.put("IdProcessEntity", procesos[i].IdProcessEntity);
                wfClassTable.Rows.Add(new string[] { jsonParameters.ToString(), procesos[i].DisplayName });
			}
			
			// The column names here must match those added to wfClassTable above, or DataBind
			// cannot find the fields.
			this.ddlProcess.DataValueField = "idWfClass";
			this.ddlProcess.DataTextField = "wfDisplayName";
			this.ddlProcess.DataSource = wfClassTable;
			this.ddlProcess.DataBind();
		}
	

		/// <summary>
		/// Method LocalizeControls
		/// </summary>
		private void LocalizeControls()
		{
			// gets the resource manager. 
			// replaces label strings with strings of the resources file
			btnNewDimension.Value = CResourceManager.RM.GetString("GRAdminDim_New");
			btnApply.Value = CResourceManager.RM.GetString("GRAdminDim_Apply");
			btnCancel.Value = CResourceManager.RM.GetString("GRAdminDim_Cancel");
			btnEdit.Value = CResourceManager.RM.GetString("GRAdminDim_Edit");
			btnDelete.Value = CResourceManager.RM.GetString("GRAdminDim_Delete");

			lblFixedDimensions.Text = CResourceManager.RM.GetString("GRAdminDim_Fixed");
			lblAdministrableDimensions.Text =CResourceManager.RM.GetString("GRAdminDim_Administrable");


			lblDimPropertiesRead.Text = CResourceManager.RM.GetString("GRAdminDim_Properties");
			// The read-only field labels get a trailing colon appended to the resource text, as do
			// all the edit labels below.
			lblNameRead.Text = CResourceManager.RM.GetString("GRAdminDim_Name") + ":";
			lblDisplayNameRead.Text = CResourceManager.RM.GetString("GRAdminDim_Display") + ":";
			lblDescriptionRead.Text = CResourceManager.RM.GetString("GRAdminDim_Description") + ":";
			lblProcessRead.Text = CResourceManager.RM.GetString("GRAdminDim_Process") + ":";
			lblEntityPathRead.Text = CResourceManager.RM.GetString("GRAdminDim_Path") + ":";

			lblDimPropertiesEdit.Text = CResourceManager.RM.GetString("GRAdminDim_EditProperties") + ":";
			lblNameEdit1.Text = CResourceManager.RM.GetString("GRAdminDim_Name") + ":";
			lblDisplayNameEdit1.Text = CResourceManager.RM.GetString("GRAdminDim_Display") + ":";
			lblDescriptionEdit1.Text = CResourceManager.RM.GetString("GRAdminDim_Description") + ":";
			lblProcessEdit1.Text = CResourceManager.RM.GetString("GRAdminDim_Process") + ":";
			lblEntityPathEdit1.Text = CResourceManager.RM.GetString("GRAdminDim_Path") + ":";

			// Messages
			hidMsgConfirmDelete.Value = CResourceManager.RM.GetString("GRAdminDim_ConfirmDelete");
			hidMsgFillAllFields.Value = CResourceManager.RM.GetString("GRAdminDim_FillWarning");
			hidMsgIgnoreChanges.Value = CResourceManager.RM.GetString("GRAdminDim_Ignore");
			hidMsgNoChangesToSave.Value = CResourceManager.RM.GetString("GRAdminDim_NoChanges");
			hidMsgConfirmEdit.Value = CResourceManager.RM.GetString("GRAdminDim_ConfirmEdit");
			hidMsgOK.Value = CResourceManager.RM.GetString("GRAdminDim_Ok");
			// This reuses the same resource key as btnCancel, so the hidden cancel message always
			// matches the button caption.
			hidMsgCancel.Value = CResourceManager.RM.GetString("GRAdminDim_Cancel");
			hidMsgNoProcessEntity.Value = CResourceManager.RM.GetString("GRAdminDim_msg_NoProcessEntityExists");
			hidMsgEntityPathTooLong.Value = CResourceManager.RM.GetString("GRAdminDim_msg_EntityPathTooLong");
			hidMsgMasterEntitiesNotAllowed.Value = CResourceManager.RM.GetString("GRAdminDim_msg_MasterEntitiesNotAllowed");
		}
	}
}
namespace PrireNor.UI.Analysis.ExceptionManagement
{
	/// <summary>
	/// Exceptions of the analysis user interface
	/// </summary>
	[Serializable]
	public class UIAnalysisException : BaseApplicationException
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public UIAnalysisException() 
			: base()
		{	
			// Every constructor sets Prefix after the base constructor runs, so every instance
			// carries the UIAnalysis prefix whichever overload created it.
			this.Prefix = EPrefix.UIAnalysis;
		}
		/// <summary>
		/// Constructor with idexception & message
		/// </summary>
		/// <param name="idError">Identificator of exception</param>
		/// <param name="message">Exception message</param>
		public UIAnalysisException(ENumberError idError,string message) 
			: base(idError,message)
		{
			this.Prefix = EPrefix.UIAnalysis;
		}
		/// <summary>
		/// Constructor with idexception, message & inner exception
		/// </summary>
		/// <param name="idError">Identificator of exception</param>
		/// <param name="message">Exception message</param>
		/// <param name="inner">Inner exception</param>
		public UIAnalysisException(ENumberError idError,string message,Exception inner)
			:base(idError,message,inner)
		{
			this.Prefix = EPrefix.UIAnalysis;
		}

		/// <summary>
		/// Serialization constructor
		/// </summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		protected UIAnalysisException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
			: base(info, context)
		{
			// Prefix is assigned here as well, so an instance rebuilt from serialized data also
			// carries the UIAnalysis prefix.
			this.Prefix = EPrefix.UIAnalysis;
		}

		/// <summary>
		/// Matches the exact runtime type only. An exception of a derived type returns false, and a
		/// null inner would throw when GetType is called.
		/// </summary>
		private static bool isCurrentException(Exception inner , Type exceptionToManage)
		{
			bool result = false;

			if (exceptionToManage == inner.GetType())
				result = true;
			return result;
		}
	}
}
namespace PrireNor.UI.Analysis.DataAnalyzer
{
	public class DataAnalyzerFacade : IDataAnalyzerFacade
	{
		/// <summary>
		/// Delegates to a new QueryParameterProcessor, which derives the cache key from the key
		/// values, the query processor facade and the user id.
		/// </summary>
		public string GetQueryCacheKey(System.Collections.Specialized.NameValueCollection keyValuesList, PrireNor.WFES.Query.Processor.IQueryProcessorFacade queryProcessorFacade, int idUser)
		{
			QueryParameterProcessor viewQueryParameter = new QueryParameterProcessor();
			return viewQueryParameter.GetCacheKey(keyValuesList,queryProcessorFacade, idUser);
		}

		/// <summary>
		/// Loads the cube by id through CGraphicAnalysisManager and returns the stored query id
		/// recorded on it.
		/// </summary>
		public int GetCubeStoredQueryId(int idCube)
		{
			PrireNor.WFES.Query.GraphicAnalysis.CGraphicAnalysisManager Ga = new PrireNor.WFES.Query.GraphicAnalysis.CGraphicAnalysisManager();
			return Ga.GetCube(idCube).IdStoredQuery;
		}

		/// <summary>
		/// Maps each CCube returned by QueryManagementFacade to a CubeInformation through the
		/// assembler, keeping the order of the returned list.
		/// </summary>
		public List<PrireNor.UI.Analysis.DataAnalyzer.VO.CubeInformation> GetCubes(int idStoredQuery, bool isFrankensteinQuery)
		{

			var qm  = new QueryManagementFacade();
			var voa = new PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerVOAssembler();

			List<PrireNor.WFES.Query.GraphicAnalysis.CCube> cubeList = qm.GetCubes(idStoredQuery, isFrankensteinQuery);
			List<PrireNor.UI.Analysis.DataAnalyzer.VO.CubeInformation> listRetorno = new List<PrireNor.UI.Analysis.DataAnalyzer.VO.CubeInformation>();

			// for each cube, produce a cube info with its dimensions and measures
			foreach (PrireNor.WFES.Query.GraphicAnalysis.CCube item in cubeList)
			{
				PrireNor.UI.Analysis.DataAnalyzer.VO.CubeInformation cubeVO = voa.GetCubeInformation(item);
				listRetorno.Add(cubeVO);
			}
			
			return listRetorno;
		}

		/// <summary>
		/// The assembler turns the query information into a dimension list, a measure dictionary
		/// and a dimension-filter dictionary, and these are saved with the cube. The same
		/// queryInformation object comes back with the new cube id set on its CubeInfo.
		/// </summary>
		public PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerQueryInformation SaveCubeInformation(PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerQueryInformation queryInformation)
		{
		  PrireNor.UI.Analysis.DataAnalyzer.VO.CubeInformation cubeInfo = queryInformation.CubeInfo;

		  PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerVOAssembler voa = new PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerVOAssembler();

		  //Generate all previous colections 
		  List<string> dimensions = voa.GetDimensions(queryInformation);
		  System.Collections.Generic.Dictionary<string , string> measures = voa.GetMeasures(queryInformation);
		  System.Collections.Generic.Dictionary<string , string> dimensionFilters = voa.GetDimensionFilters(queryInformation);

		  // make the insert of the cube and its dimensions and measures and filters
          var qm = new QueryManagementFacade();
		  // When the info has the stored query, it indicates that the cube is a graphic instance


		  int idCube = qm.AddGraphicAnalysis( queryInformation.IdStoredQuery.GetValueOrDefault(), cubeInfo.CubeName, cubeInfo.CubeDescription, dimensions, measures, dimensionFilters,(queryInformation.IdStoredQuery!=null && queryInformation.IdStoredQuery>0)?true:false);
		  // Update the passed list 
		  cubeInfo.IdCube = idCube;
		  queryInformation.CubeInfo = cubeInfo;

		  return queryInformation;
		}

		public void DeleteCube(int idCube)
		{
            var qm = new QueryManagementFacade();
			qm.DeleteCube(idCube); 
		}

		/// <summary>
		/// Rebuilds query information from a saved cube. The cube's dimensions and measures are
		/// described against the given table, and the cube's name, description and stored query id
		/// are copied across.
		/// </summary>
		public PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerQueryInformation GetCubeInformation(System.Data.DataTable table, int idCube)
		{
			// get the cube information
			PrireNor.WFES.Query.GraphicAnalysis.CGraphicAnalysisManager Ga = new PrireNor.WFES.Query.GraphicAnalysis.CGraphicAnalysisManager();
			PrireNor.WFES.Query.GraphicAnalysis.CCube cube = Ga.GetCube(idCube);

			DataAnalyzerUtil util = new DataAnalyzerUtil(); 

			PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerQueryInformation queryInfo = new PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerQueryInformation();

			// Generates Dimensions objects
			PrireNor.WFES.Query.GraphicAnalysis.CDimension[] dimensionsArray = (PrireNor.WFES.Query.GraphicAnalysis.CDimension[])cube.GetDimensions().ToArray(typeof(PrireNor.WFES.Query.GraphicAnalysis.CDimension));

			PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerVOAssembler voAssembler = new PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerVOAssembler();
			foreach (PrireNor.WFES.Query.GraphicAnalysis.CDimension dimension in dimensionsArray)
			{
				PrireNor.UI.Analysis.DataAnalyzer.VO.DimensionInfo dimInfo = voAssembler.GetDimensionInfo(table, dimension);
				queryInfo.Dimensions.Add(dimInfo);
			}

			// Generates Measures objects
			PrireNor.WFES.Query.GraphicAnalysis.CMeasure[] measuresArray = (PrireNor.WFES.Query.GraphicAnalysis.CMeasure[])cube.GetMeasures().ToArray(typeof(PrireNor.WFES.Query.GraphicAnalysis.CMeasure));

			foreach (PrireNor.WFES.Query.GraphicAnalysis.CMeasure measure in measuresArray)
			{
				PrireNor.UI.Analysis.DataAnalyzer.VO.MeasureInfo measureInfo = voAssembler.GetMeasureInfo(table, measure);
				queryInfo.Measures.Add(measureInfo);
			}

			// Generates cubeinfo
			queryInfo.CubeInfo = new PrireNor.UI.Analysis.DataAnalyzer.VO.CubeInformation();
			queryInfo.CubeInfo.IdCube = idCube;
			queryInfo.CubeInfo.CubeName = cube.Name;
			queryInfo.CubeInfo.CubeDescription = cube.Description;
			
			// Generate the queryInformation
			queryInfo.IdStoredQuery = cube.IdStoredQuery;

			return queryInfo;
		}

		/// <summary>
		/// Delegates to DataProcessor.FixQueryResponse and returns the table that call produces,
		/// which may be a different instance from the one passed in.
		/// </summary>
		public System.Data.DataTable FixDataTable(System.Data.DataTable table, System.Collections.ArrayList selectedDimensions)
		{
			DataProcessor processor = new DataProcessor(new DataAnalyzerUtil());
			table = processor.FixQueryResponse(table, selectedDimensions);
			return table;
		}

		/// <summary>
		/// Discovers dimensions and measures from the table's columns through CDataAnalyzer and
		/// describes each one with the assembler.
		/// </summary>
		public PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerQueryInformation ExtractQueryInformation(System.Data.DataTable table)
		{
			DataAnalyzerUtil util = new DataAnalyzerUtil(); 

			CDataAnalyzer dataAnalyzer = new CDataAnalyzer();	
			PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerQueryInformation queryInfo = new PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerQueryInformation();

			PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerVOAssembler voAssembler = new PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerVOAssembler();
			System.Collections.ArrayList dimensionsArray = dataAnalyzer.ExtractAllDimensions(table);

			// Exclude those dimensions that are not required for display
			System.Collections.ArrayList notDisplayableDimension = new System.Collections.ArrayList(new string[]
			                                                                                    	{
			                                                                                    		"idPlan", 
																										"planName", 
																										"ancestorPath"});


			foreach(string dimension in dimensionsArray)
			{
				// ArrayList.Contains uses string equality, so only exact, case-sensitive names are
				// skipped. For example, "idPlan" is skipped but "IdPlan" is kept.
				if (!notDisplayableDimension.Contains(dimension))
				{
					PrireNor.UI.Analysis.DataAnalyzer.VO.DimensionInfo dimInfo = voAssembler.GetDimensionInfo(table, dimension);
					queryInfo.Dimensions.Add(dimInfo);
				}
			}

			System.Collections.ArrayList measuresArray = dataAnalyzer.ExtractAllMeasures(table);

			foreach(string measure in measuresArray)
			{
				PrireNor.UI.Analysis.DataAnalyzer.VO.MeasureInfo measureInfo = voAssembler.GetMeasureInfo(table, measure);
				queryInfo.Measures.Add(measureInfo);
			}

			return queryInfo;
		}

		/// <summary>
		/// Returns the cached DataSet stored under region "QDS" and key sFullKey when one exists.
		/// Otherwise it parses the key into name/value pairs and runs the query. The result is not
		/// written to the cache here.
		/// </summary>
		public System.Data.DataSet GetQueryDataSet(string sFullKey, PrireNor.Defs.IBLAuthorization blAuthorization, PrireNor.Authentication.CCredential userCredential, System.Globalization.CultureInfo currentUICulture, System.Globalization.CultureInfo currencyCulture, bool excludePlansAndLiveProcesses = false)
		{
			System.Data.DataSet queryResponse = null;
			QueryResultsHandler results = null;

			if (PrireNor.Cache.CCacheManager.GlobalCache.GetItem("QDS", sFullKey).Value != null)
			{
				queryResponse = (DataSet)PrireNor.Cache.CCacheManager.GlobalCache.GetItem("QDS", sFullKey).Value;
			}
			else
			{
				DataAnalyzerUtil util = new DataAnalyzerUtil();
				System.Collections.Specialized.NameValueCollection keyValues = util.GetNameValueCollectionFromKey(sFullKey);

				
				System.Guid queryFormGuid = System.Guid.Empty;

				//Check if QueryForm is received
				if (keyValues["h_guidQueryForm"] != null)
					queryFormGuid = new System.Guid(keyValues["h_guidQueryForm"]);

				// Set the query class
				EQueryClass queryClass =  (sFullKey.Replace("&I_ALLRESULTS=1","").IndexOf("I_") < 0) ? EQueryClass.ENTITIES : EQueryClass.CASES;
				

				// Query-form path: the context entity Guid comes from contextentity.baref.ref in
				// the form's JSON, and includeallusers is optional and defaults to false.
				if (queryFormGuid != System.Guid.Empty)
				{
					var queryForm = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.MD.Services.QueryForm.Services.IQueryFormServiceFacade>.Service.GetById(queryFormGuid);
					Prirenor.UtilCommon.JSON.JSONObject jsonObj = new Prirenor.UtilCommon.JSON.JSONObject(queryForm.Json);			
					Prirenor.UtilCommon.JSON.JSONObject baReferences =  jsonObj.getJSONObject("contextentity").getJSONObject("baref");
					Guid contextEntity = new Guid(baReferences.getString("ref"));
					Prirenor.UtilCommon.JSON.JSONObject properties = jsonObj.getJSONObject("properties");	
					int idStoredQuery=0;
					bool includeAllUsers=false;
					string queryDefinition="";

					if (properties.has("includeallusers"))
					{
						includeAllUsers = Convert.ToBoolean(properties.getString("includeallusers"));
					}

					if (keyValues["h_idStoredQuery"] != null)
					{
						idStoredQuery = Convert.ToInt32( keyValues["h_idStoredQuery"]);
					}

					// A stored query id above zero takes the definition from the stored query
					// form. Otherwise h_queryDefinition must be present in the key. In both cases
					// "|-X-|" is turned back into commas before the JSON is parsed.
					if (idStoredQuery > 0)
					{
						queryDefinition = Prirenor.DataServices.DataContext.QueryForms.GetStoredQueryFormById(idStoredQuery).Definition.Replace("|-X-|", ",");
					}
					else
					{
						queryDefinition=keyValues["h_queryDefinition"].Replace("|-X-|", ",");
					}

					var jsonQuery = new Prirenor.UtilCommon.JSON.JSONObject(queryDefinition);
					List<PrireNor.Web.Interfaces.Forms.Model.ParameterVo> parameterList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PrireNor.Web.Interfaces.Forms.Model.ParameterVo>>(jsonQuery.getString("parameters"));

					// The form's own query type decides the class here, replacing the one derived
					// from the key text.
					if (IsQueryEntity(queryForm))
					{
						queryClass = EQueryClass.ENTITIES;
					}
					else
					{
						queryClass = EQueryClass.CASES;
					}
                    // The flag that excludes plans and live processes only has an effect for CASES
                    // queries. ENTITIES queries always go through GetQueryResult.
                    if (excludePlansAndLiveProcesses && queryClass == EQueryClass.CASES)
                    {
                        results = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Forms.QueryForms.IQueryFormsManager>.Service.SearchCasesWithAvoidPlanAndLiveProcesses(-1, 0, contextEntity, includeAllUsers, parameterList, userCredential, false);
                    }
                    else
                    {
                        results = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Forms.QueryForms.IQueryFormsManager>.Service.GetQueryResult(-1, 0, contextEntity, queryClass, includeAllUsers, parameterList, userCredential, false);
                    }
					// Guid columns are removed before headers are renamed, so they never take part
					// in the display-header matching or the duplicate numbering.
					RemoveGuidColumns(ref results);
					ChangeColumnHeaders(ref results, ref parameterList, contextEntity);
				}
				else
				{
					// Key-value path: the parsed pairs become a BasicQueryDefinition and are run
					// with the given cultures. Guid columns are removed, but headers are left as
					// returned.
					var queryApi = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.WFES.Query.IQueryFacade>.Service;

					results = queryApi.ExecuteQuery(queryClass, new PrireNor.WFES.Query.Facade.BasicQueryDefinition(keyValues), userCredential, new PrireNor.WFES.Query.CultureInformation(false, currentUICulture, currencyCulture));

					RemoveGuidColumns(ref results);
				}

				/*
				 * Can't add this to cache because the chance to update dimensions 
				 * and measures is lost.
				 */
				queryResponse = results.Data;
			}


			return queryResponse;
		}

		/// <summary>
		/// A "queryType" entry in the Properties dictionary takes precedence over the queryType
		/// member. Either way, only the exact, case-sensitive text "entity" counts as an entity
		/// query.
		/// </summary>
		private bool IsQueryEntity(Prirenor.MD.Services.QueryForm.Entities.QueryForm queryForm)
		{
			bool result=false;
			if (queryForm.Properties.ContainsKey("queryType"))
			{
				result=(queryForm.Properties["queryType"]=="entity");
			}
			else
			{
				result=(queryForm.queryType=="entity");
			}
			return result;
		}
	

		/// <summary>
		/// Analyzes the query response to apply the selected analysis types - based on
		/// the query information and query results
		/// </summary>
		/// <param name="table">Query Results</param>
		/// <param name="queryInfo">Query information with the selected dimensions and measures</param>
		public System.Data.DataTable AnalyzeData(System.Data.DataTable table, PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerQueryInformation queryInfo)
		{
			System.Data.DataTable dt = table;

			if (queryInfo.Dimensions.Count > 0 && queryInfo.Measures.Count > 0)
			{
				// Get a collection of all the dimension names selected
				System.Collections.ArrayList dimensions = this.ExtractDimensionsCollection(queryInfo);

				// Get a HT of the measures : [fieldName] = functions (string)
				System.Collections.Specialized.NameValueCollection measures = this.ExtractMeasuresCollection(queryInfo);

				System.Collections.Hashtable dimensionFilters = this.ExtractDimensionsFilterCollection(queryInfo);

				// The Group By is the deeper dimension
				string idDimension = queryInfo.Dimensions[queryInfo.Dimensions.Count - 1].Dimension;

				// Perform the data analysis, by getting the data table to display
				CDataAnalyzer analyzer = new CDataAnalyzer();
				System.Data.DataTable dtAnalyzed = analyzer.BindData(table, dimensions, measures, dimensionFilters);
				dtAnalyzed.TableName = idDimension;

				return dtAnalyzed;
			}

			return dt;
		}

		/// <summary>
		/// Each aggregation function is added under its measure's key. NameValueCollection keeps
		/// repeated keys as multiple values, so a measure with two functions reads back as both
		/// texts joined by a comma.
		/// </summary>
		public System.Collections.Specialized.NameValueCollection ExtractMeasuresCollection(PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerQueryInformation queryInfo)
		{
			System.Collections.Specialized.NameValueCollection measures = new System.Collections.Specialized.NameValueCollection();
			foreach (PrireNor.UI.Analysis.DataAnalyzer.VO.MeasureInfo measureInfo in queryInfo.Measures)
			{
				foreach (PrireNor.WFES.Query.GraphicAnalysis.AggregationFunction function in measureInfo.Functions)
				{
					measures.Add(measureInfo.Measure, function.ToString());
				}
			}
			return measures;
		}

		public System.Collections.ArrayList ExtractDimensionsCollection(PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerQueryInformation queryInfo)
		{
			System.Collections.ArrayList dimensions = new System.Collections.ArrayList();
			foreach (PrireNor.UI.Analysis.DataAnalyzer.VO.DimensionInfo dimInfo in queryInfo.Dimensions)
			{
				dimensions.Add(dimInfo.Dimension);
			}
			return dimensions;
		}

		/// <summary>
		/// Only dimensions with a non-empty filter are included. Hashtable.Add throws
		/// ArgumentException if two dimensions with the same name both carry a filter.
		/// </summary>
		public System.Collections.Hashtable ExtractDimensionsFilterCollection(PrireNor.UI.Analysis.DataAnalyzer.VO.DataAnalyzerQueryInformation queryInfo)
		{
			System.Collections.Hashtable dimensionFilters = new System.Collections.Hashtable();
			foreach (PrireNor.UI.Analysis.DataAnalyzer.VO.DimensionInfo dimInfo in queryInfo.Dimensions)
			{
				if (!System.String.IsNullOrEmpty(dimInfo.DimensionFilter))
				{
					dimensionFilters.Add(dimInfo.Dimension, dimInfo.DimensionFilter);
				}
			}

			return dimensionFilters;
		}


		/// <summary>
		/// Delegates to CExcelExport, built with the page context, and returns the string that
		/// exportToExcel produces.
		/// </summary>
		public string GetExcelReport(System.Data.DataTable dtData, PrireNor.Defs.ISite PageContext)
		{
			// Create the export object
			PrireNor.Render.Util.CExcelExport excel = new PrireNor.Render.Util.CExcelExport(PageContext);
			// Convert the current analysis table to excel
			return excel.exportToExcel(dtData);
		}

		/// <summary>
		/// Changes column headers.
		/// </summary>
		/// <param name="result">Result.</param>
		/// <param name="parameterList">Parameter list.</param>
		void ChangeColumnHeaders(ref QueryResultsHandler result, ref List<PrireNor.Web.Interfaces.Forms.Model.ParameterVo> parameterList, Guid entityGuid)
		{
			if (result != null && result.Data != null)
			{
				foreach (DataTable table in result.Data.Tables)
				{
					Dictionary<string, int> columnHeaderCount = new Dictionary<string, int>();
					foreach (DataColumn column in table.Columns)
					{
						object columnATTRIBPATH = column.ExtendedProperties["ATTRIBPATH"];

						if (columnATTRIBPATH != null)
						{
							string xpath = columnATTRIBPATH.ToString();
							PrireNor.Web.Interfaces.Forms.Model.ParameterVo parameter = parameterList.Find(x => x.Xpath == xpath);
							if (parameter == null)
							{
								parameter = parameterList.Find(x => x.Xpath + "." + x.DisplayXpath == xpath);
							}
							if (parameter != null)
							{
								if (parameter.DisplayHeader != null)
								{
									// SetDisplayHeader numbers repeated display headers and
									// records them in columnHeaderCount for the final pass below.
									SetDisplayHeader(table, columnHeaderCount, column, parameter.DisplayHeader);
								}
								else
								{
									column.ColumnName = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Forms.QueryForms.IQueryFormsUtil>.Service.ExtractColumnName(column, entityGuid, "COLUMNHEADER");
								}
								if (column.ExtendedProperties.ContainsKey("COLUMNHEADER"))
								{
									column.ExtendedProperties["COLUMNHEADER"] = "";
								}
							}
							else if (columnATTRIBPATH.ToString().StartsWith("I_"))//is Field
							{
								if (column.ExtendedProperties.ContainsKey("COLUMNHEADER"))
								{
									column.ExtendedProperties["COLUMNHEADER"] = GetHeaderName(column.ColumnName);
								}
							}
						}
						else
						{
							// The indexer assignment adds the COLUMNHEADER entry when the column
							// has none, unlike the branches above, which only overwrite an
							// existing entry.
							column.ExtendedProperties["COLUMNHEADER"] = GetHeaderName(column.ColumnName);
						}
					}
					// Each header that was repeated gets its first holder renamed with "_01". For
					// example, two columns headed "Name" become "Name_02" during the loop and
					// "Name_01" here.
					foreach (string columnName in columnHeaderCount.Keys)
					{
						table.Columns[columnName].ColumnName = String.Format("{0}_01", table.Columns[columnName].ColumnName);
					}
				}
			}
		}

		/// <summary>
		/// Falls back to the raw column name when CCaseList has no caption, whether it returns null
		/// or an empty string.
		/// </summary>
		public string GetHeaderName(string columnName)
		{
			string result = CCaseList.GetColumnCaption(columnName);
			if (result == null)
			{
				result = columnName;
			}
			if (result.Length == 0)
			{
				result = columnName;
			}
			return result;
		}

		/// <summary>
		/// When the table already has a column with the display header's name, the count starts at
		/// 2 because that first holder is renamed "_01" later. Counts 2 to 9 are padded, as in
		/// "Name_02", and 10 and above are not, as in "Name_10".
		/// </summary>
		private static void SetDisplayHeader(DataTable table, Dictionary<string, int> columnHeaderCount, DataColumn column, string displayHeader)
		{
			if (table.Columns.Contains(displayHeader))
			{
				          
				if (columnHeaderCount.ContainsKey(displayHeader))
				{
					columnHeaderCount[displayHeader]++;
				}
				else
				{
					columnHeaderCount.Add(displayHeader, 2);

				}
				if (columnHeaderCount[displayHeader] < 10)//If is the first one then has only column and not columns
				{
					
					column.ColumnName = String.Format("{0}_0{1}", displayHeader, columnHeaderCount[displayHeader]);
				}
				else
				{
					column.ColumnName = String.Format("{0}_{1}", displayHeader, columnHeaderCount[displayHeader]);
				}
			}
			else
			{
				column.ColumnName = displayHeader;
			}
		}

		/// <summary>
		/// Removing the guid columns from the specified result.
		/// </summary>
		/// <param name="result">Result.</param>
		void RemoveGuidColumns(ref QueryResultsHandler result)
		{
			if (result != null && result.Data != null)
			{
				foreach (DataTable table in result.Data.Tables)
				{
					List<string> guidColumns = new List<string>();
					foreach (DataColumn column in table.Columns)
					{
						if (column.ExtendedProperties.ContainsKey("ATTRIBDATATYPE"))
						{
							string dataType = column.ExtendedProperties["ATTRIBDATATYPE"].ToString();
							if (!string.IsNullOrEmpty(dataType) && dataType.Equals("Guid", StringComparison.InvariantCultureIgnoreCase))
							{
								guidColumns.Add(column.ColumnName);
							}
						}
					}
					foreach (string guidColumn in guidColumns)
					{
						table.Columns.Remove(guidColumn);
					}
				}
			}
		}

        
	}
}
