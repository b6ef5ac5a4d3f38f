/*
 * Handles metadata REST requests end to end: DoRequest reads the action query value, fills a
 * MetadataHandlerRequestInfo with only the parameters that action needs, builds a
 * MetadataHandlerModel and a MetadataHandlerFacade from the current site handler, stores the
 * facade's result on the model and then renders it. ProcessRequest and Render switch on the same
 * twelve actions that DoRequest accepts, so a new action has to be added to all three switches.
 * Most actions answer with JSON text; viewECMFile instead replaces the response with the file's
 * bytes and headers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Transactions;
using System.Web;
using System.Web.UI;
using Prirenor.Injection;
using PrireNor.Authentication;
using PrireNor.Authorization;
using PrireNor.Defs;
using PrireNor.OAuth2;
using PrireNor.PAL;
using PrireNor.UI;
using PrireNor.UI.Analysis;
using PrireNor.UI.AJAX;
using PrireNor.UI.WFBase;
using PrireNor.UI.WFBiz;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.MetadataHandler.Facade;
using PrireNor.Web.Services.Rest.MetadataHandler.Model;
using PrireNor.Web.Services.Rest.MetadataHandler.Model.Request;
using PrireNor.Web.Services.Rest.MetadataHandler.Model.Response;
using PrireNor.Web.Services.Rest.MetadataHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.MetadataHandler.Serializer;
using PrireNor.Rules;


namespace PrireNor.Web.Services.Rest.MetadataHandler.Controller
{
	public class MetadataHandlerController : BaseHandlerController
	{
		private MetadataHandlerModel _model;

		public MetadataHandlerModel Model
		{
			get { return _model; }
			set { _model = value; }
		}

		public MetadataHandlerController()
		{
		}

		public MetadataHandlerController(HttpContext context)
			: base(context)
		{
		}

		public override void DoRequest(HttpContext context)
		{

			if (string.IsNullOrEmpty(context.Request["action"]))
				throw new Defs.BaseHandlerException(400, "Unknown action");


			// Enum.Parse is case-sensitive and throws for an unknown name, so such a request fails
			// here rather than with the 400 below; a numeric string parses to a value even if no
			// member has it, and that value reaches the default case.
			MetadataHandlerActions action = (MetadataHandlerActions)
				Enum.Parse(typeof (MetadataHandlerActions), context.Request["action"]);

			BaseRequestInfo requestInfo = new MetadataHandlerRequestInfo(context, oUser.Credential,
																		CultureInfo.CurrentUICulture, action);

			switch (action)
			{
				// These actions need only the target description built by SetParameters.
				case MetadataHandlerActions.getECMMetadata:
				case MetadataHandlerActions.getFileProperties:
				case MetadataHandlerActions.checkOutFile:
				case MetadataHandlerActions.cancelCheckOut:
				case MetadataHandlerActions.delete:
					SetParameters(context, requestInfo as MetadataHandlerRequestInfo);
					break;
				case MetadataHandlerActions.updateECMMetadata:
					{
						SetParameters(context, requestInfo as MetadataHandlerRequestInfo);
						SetParametersMetadata(context, requestInfo as MetadataHandlerRequestInfo);
						break;
					}
				case MetadataHandlerActions.updateECMFileContent:
					{
						SetParameters(context, requestInfo as MetadataHandlerRequestInfo);
						SetParametersContent(context, requestInfo as MetadataHandlerRequestInfo);
						break;
					}
				// Uploads need the target, the file bytes and the metadata values, each stored on
				// a separate property of the request info.
				case MetadataHandlerActions.uploadECMFile:
					{
						SetParameters(context, requestInfo as MetadataHandlerRequestInfo);
						SetParametersContent(context, requestInfo as MetadataHandlerRequestInfo);
						SetParametersMetadata(context, requestInfo as MetadataHandlerRequestInfo);
					
						break;
					}
				case MetadataHandlerActions.viewECMFile:
					{
						SetParameters(context, requestInfo as MetadataHandlerRequestInfo);
						break;
					}
				case MetadataHandlerActions.retryECMPendingScheduledJob:
					{
						SetJobParameters(context, requestInfo as MetadataHandlerRequestInfo);
						break;
					}
				case MetadataHandlerActions.isFileOnECM:
					{
						SetECMUploadIdParameter(context, requestInfo as MetadataHandlerRequestInfo);
						break;
					}
				// Listing all jobs reads no request parameters, so ECMMetadataInfo is not set here
				// before it is passed to the facade.
				case MetadataHandlerActions.getEcmAllScheduledJobs:
					break;
				default:
					throw new BaseHandlerException(400, "Invalid Metadata Operation");
			}
			// The model is built only after the parameters are in place, because ProcessRequest
			// reads them back from model.RequestInfo.
			_model = new MetadataHandlerModel(requestInfo, context, action);
			MetadataHandlerFacade facade = GetModelFacade(_model);
			_model.ResponseInfo = ProcessRequest(facade, _model);

			//RenderResult ...
			RenderResult(_context, _model);
		} 

		private IResponseInfo ProcessRequest(MetadataHandlerFacade metadataHandlerFacade,
											MetadataHandlerModel model)
		{
			// The context is assigned before the switch so every facade call below sees it.
			metadataHandlerFacade.Context = model.HandlerContext;
			IResponseInfo responseInfo;

			switch (model.Action)
			{
				case MetadataHandlerActions.getEcmAllScheduledJobs:
					responseInfo = new MetadataResponseInfo();
					(responseInfo as MetadataResponseInfo).AsyncECMJobs =
						metadataHandlerFacade.GetFailedScheduledJobs(((MetadataHandlerRequestInfo)model.RequestInfo).ECMMetadataInfo);
					break;
				case MetadataHandlerActions.retryECMPendingScheduledJob:
					responseInfo = new MetadataResponseInfo();					
					// The facade's return, if any, is not kept; Render always answers this action
					// with a fixed success body.
					metadataHandlerFacade.RetryECMPendingScheduledJob(((MetadataHandlerRequestInfo)model.RequestInfo).ECMMetadataInfo);
					break;
				case MetadataHandlerActions.isFileOnECM:
					responseInfo = new MetadataResponseInfo();
					(responseInfo as MetadataResponseInfo).IsFileOnECM =
						metadataHandlerFacade.IsFileOnECM(((MetadataHandlerRequestInfo)model.RequestInfo).ECMMetadataInfo);
					break;
				case MetadataHandlerActions.getECMMetadata:
					responseInfo = new MetadataResponseInfo();
					(responseInfo as MetadataResponseInfo).ECMMetadata =
						metadataHandlerFacade.GetECMMetadata(((MetadataHandlerRequestInfo)model.RequestInfo).ECMMetadataInfo);
					break;
				case MetadataHandlerActions.updateECMMetadata:
					responseInfo = new MetadataResponseInfo();
					(responseInfo as MetadataResponseInfo).ActionResponse =
						metadataHandlerFacade.UpdateECMMetadata(((MetadataHandlerRequestInfo)model.RequestInfo).ECMMetadataInfo,
													   ((MetadataHandlerRequestInfo)model.RequestInfo).ECMMetadataValue);
					break;
				case MetadataHandlerActions.updateECMFileContent:
					responseInfo = new MetadataResponseInfo();
					(responseInfo as MetadataResponseInfo).ActionResponse =
						metadataHandlerFacade.UpdateECMFileContent(((MetadataHandlerRequestInfo)model.RequestInfo).ECMMetadataInfo,
														  ((MetadataHandlerRequestInfo)model.RequestInfo).FileBytes);
					break;
				case MetadataHandlerActions.getFileProperties:
					responseInfo = new MetadataResponseInfo();
					(responseInfo as MetadataResponseInfo).ActionResponse =
						metadataHandlerFacade.GetFileProperties(((MetadataHandlerRequestInfo)model.RequestInfo).ECMMetadataInfo);
					break;
				case MetadataHandlerActions.checkOutFile:
					responseInfo = new MetadataResponseInfo();
					(responseInfo as MetadataResponseInfo).ActionResponse =
						metadataHandlerFacade.CheckOut(((MetadataHandlerRequestInfo)model.RequestInfo).ECMMetadataInfo);
					break;
				case MetadataHandlerActions.cancelCheckOut:
					responseInfo = new MetadataResponseInfo();
					(responseInfo as MetadataResponseInfo).ActionResponse =
						metadataHandlerFacade.CancelCheckOut(((MetadataHandlerRequestInfo)model.RequestInfo).ECMMetadataInfo);
					break;
				case MetadataHandlerActions.delete:
					responseInfo = new MetadataResponseInfo();
					(responseInfo as MetadataResponseInfo).ActionResponse =
						metadataHandlerFacade.Delete(((MetadataHandlerRequestInfo)model.RequestInfo).ECMMetadataInfo);
					break;
				case MetadataHandlerActions.uploadECMFile:
					responseInfo = new MetadataResponseInfo();
					(responseInfo as MetadataResponseInfo).ActionResponse =
						metadataHandlerFacade.UploadECMFile(((MetadataHandlerRequestInfo)model.RequestInfo).ECMMetadataInfo,
												   ((MetadataHandlerRequestInfo)model.RequestInfo).ECMMetadataValue,
												   ((MetadataHandlerRequestInfo)model.RequestInfo).FileBytes);
					break;
				case MetadataHandlerActions.viewECMFile:
					responseInfo = new MetadataResponseInfo();
					(responseInfo as MetadataResponseInfo).ECMFileContent =
						metadataHandlerFacade.ViewFile(((MetadataHandlerRequestInfo)model.RequestInfo).ECMMetadataInfo);
					break;
				default:
					// Not reached from DoRequest, whose switch throws for every action not handled
					// here; another caller would get a null response.
					return null;
			}
			return responseInfo;
		}

		private MetadataHandlerFacade GetModelFacade(MetadataHandlerModel model)
		{
			// Both casts require the current handler to be a site page; any other handler raises
			// InvalidCastException.
			PrireNor.UI.WFBiz.CSite site = (PrireNor.UI.WFBiz.CSite)model.RequestInfo.Context.CurrentHandler;
			return new MetadataHandlerFacade(model.RequestInfo.Credential,
				((PrireNor.UI.WFBase.CSite)site).oBLContentManager,
				((PrireNor.UI.WFBase.CSite)site).ApplicationSettingsFacade);
		}

		protected override void RenderResult(HttpContext context, BaseHandlerModel model)
		{
			IJsonMetadataHandlerSerializer serializer = new JsonMetadataHandlerSerializer();
			Render(serializer, model, context);
		}

		private void Render(IJsonMetadataHandlerSerializer serializer, BaseHandlerModel model, HttpContext context)
		{
			// JSON is the default content type; upload and content-update results switch to
			// text/html, and file views replace it with the file's MIME type.
			context.Response.ContentType = "application/json";
			string resultData = "{'message':'Undefined action'}";

			MetadataHandlerModel dModel = model as MetadataHandlerModel;
			IResponseInfo responseInfo = dModel.ResponseInfo;
			switch (dModel.Action)
			{
				case MetadataHandlerActions.getECMMetadata:
					resultData = serializer.SerializeObject((responseInfo as MetadataResponseInfo).ECMMetadata);
					break;
				case MetadataHandlerActions.updateECMMetadata:
				case MetadataHandlerActions.getFileProperties:
				case MetadataHandlerActions.checkOutFile:
				case MetadataHandlerActions.cancelCheckOut:
				case MetadataHandlerActions.delete:
					resultData = serializer.SerializeObject((responseInfo as MetadataResponseInfo).ActionResponse);
					break;
				case MetadataHandlerActions.updateECMFileContent:
				case MetadataHandlerActions.uploadECMFile:
					context.Response.ContentType = "text/html";
					resultData = serializer.SerializeObject((responseInfo as MetadataResponseInfo).ActionResponse);
					break;
				case MetadataHandlerActions.viewECMFile:
					ECMFileContent fileContent = (responseInfo as MetadataResponseInfo).ECMFileContent;
					
					// Clearing body and headers first drops anything already buffered, so the
					// download carries only the file's headers and bytes.
					context.Response.Clear();
					context.Response.ClearHeaders();
					context.Response.ContentType = fileContent.FileContent.getMimeType();
					context.Response.AddHeader("Content-Disposition", BuildContentDisposition(fileContent.ContentDispositionMethod, fileContent.FileName));
					context.Response.BinaryWrite(fileContent.FileContent.getContent()); 
					
		
					break;
				case MetadataHandlerActions.retryECMPendingScheduledJob:
					resultData = "{\"status\" : \"success\"}";
					break;
				case MetadataHandlerActions.getEcmAllScheduledJobs:					
					List<Prirenor.BusinessEntities.ECM.AsyncECMJob> asyncScheduledJobs = (responseInfo as MetadataResponseInfo).AsyncECMJobs;
					resultData = serializer.SerializeObject(asyncScheduledJobs);
					break;
				case MetadataHandlerActions.isFileOnECM:
					// The flag is written as a bare JSON boolean, giving for example {
					// "IsFileOnECM" : true}.
					string response = (responseInfo as MetadataResponseInfo).IsFileOnECM ? "true" : "false";
					resultData = "{ \"IsFileOnECM\" : " + response + "}";
					break;
				
			}
			// File views have already written binary output, so text is written only for other
			// actions, after newline characters are removed.
			if (dModel.Action != MetadataHandlerActions.viewECMFile)
			{
				context.Response.Write(BaseHandlerView.RemoveNewLineCharacter(resultData));
			}
		}

		/// <summary>
		/// Builds a header value with both a quoted ASCII filename and a UTF-8 percent-encoded
		/// filename*, so clients that read the extended form get the exact name.
		/// </summary>
		private static string BuildContentDisposition(string dispositionType, string fileName)
		{
			string name = fileName ?? string.Empty;
			StringBuilder quoted = new StringBuilder(name.Length);
			foreach (char c in name)
			{
				// Control and non-ASCII characters become underscores and quotes and backslashes
				// are escaped; for example Résumé "v2".pdf gives the quoted R_sum_ \"v2\".pdf and
				// the encoded R%C3%A9sum%C3%A9%20%22v2%22.pdf. A null name gives empty values in
				// both forms.
				if (c < 0x20 || c > 0x7e)
					quoted.Append('_');
				else if (c == '"' || c == '\\')
					quoted.Append('\\').Append(c);
				else
					quoted.Append(c);
			}
			return dispositionType + "; filename=\"" + quoted + "\"; filename*=UTF-8''" + Uri.EscapeDataString(name);
		}

		private void SetParameters(HttpContext context, MetadataHandlerRequestInfo requestInfo)
		{
			int idFileUpload = GetInteger(context, "idFileUpload",false);
			// We never know about idWorkItem in summary forms, so we mark it whit -1
			long idWorkItem = GetLong(context, "idWorkItem", false);

			string xPath = GetString(context, "xPath",true);
			int idAttrib = GetInteger(context, "idAttrib",  false);

			string fileName = GetString(context, "fileName",false);
			// Scope, grid, row number and render name are fixed at 0 or empty rather than read
			// from the request.
			int idScope = 0;
			long idGrid = 0;
			string xpathContext = GetString(context,"xpathContext", false);
			int rowNumber = 0;
			string renderName = "";

			requestInfo.ECMMetadataInfo = new ECMMetadataRequestInfo(idFileUpload, idWorkItem, xPath, idAttrib, 
				idGrid, idScope, xpathContext, rowNumber, fileName, renderName);

			// Only an idWorkItem of exactly -1 marks a summary form; the flag is set after
			// construction, so otherwise it keeps the object's default.
			if (idWorkItem == -1)
			{
				requestInfo.ECMMetadataInfo.IsSummaryForm = true;
			}
		}

		private void SetJobParameters(HttpContext context, MetadataHandlerRequestInfo requestInfo)
		{
			// Job retries carry only a job id on an otherwise default target description.
			int idJob = GetInteger(context, "idJob", true);
			requestInfo.ECMMetadataInfo = new ECMMetadataRequestInfo();
			requestInfo.ECMMetadataInfo.IdJob = idJob;
		}

		private void SetECMUploadIdParameter(HttpContext context, MetadataHandlerRequestInfo requestInfo)
		{
			// The upload id is read from the idUpload parameter, not idFileUpload as in
			// SetParameters.
			int idFileUpload = GetInteger(context, "idUpload", true);
			requestInfo.ECMMetadataInfo = new ECMMetadataRequestInfo();
			requestInfo.ECMMetadataInfo.IdFileUpload = idFileUpload;
		}

		private void SetParametersMetadata(HttpContext context, MetadataHandlerRequestInfo requestInfo)
		{
			// The dictionary is created before any check, so callers get an empty dictionary
			// rather than null when no metadata is sent.
			requestInfo.ECMMetadataValue = new Dictionary<string, object>();

			string metadataValues = GetString(context, "metaValues",false);
			// An empty string or a bare empty array means no metadata; otherwise the text is
			// parsed as an object, and only a metadataValues array inside it is read.
			if (metadataValues.Length == 0 || metadataValues == "[]")
			{
				// No metadata is available
				return;
			}

			Prirenor.UtilCommon.JSON.JSONObject oJsonAux = new Prirenor.UtilCommon.JSON.JSONObject(metadataValues);
			if (oJsonAux.has("metadataValues"))
			{
				Prirenor.UtilCommon.JSON.JSONArray oValues = (Prirenor.UtilCommon.JSON.JSONArray)oJsonAux.get("metadataValues");
				for (int i = 0; i < oValues.length(); i++)
				{
					Prirenor.UtilCommon.JSON.JSONObject oValue = (Prirenor.UtilCommon.JSON.JSONObject)oValues.get(i);

					// Ids are stored as strings; entries whose value is null or has an empty
					// string form are skipped, and a repeated id makes Dictionary.Add throw. For
					// example
					// {"metadataValues":[{"idMetadata":7,"value":"abc"},{"idMetadata":8,"value":""}]}
					// yields one entry, 7 mapped to abc.
					string idMetadata = Convert.ToString(oValue.get("idMetadata"));
					object value = oValue.get("value");

					if (value != null && value.ToString().Length > 0)
					{
						requestInfo.ECMMetadataValue.Add(idMetadata,value);
					}
				}
			}
		}

		private void SetParametersContent(HttpContext context, MetadataHandlerRequestInfo requestInfo)
		{
			byte[] fileBytes = null;
			// Only the first posted file is read, into a buffer sized from its declared content
			// length; with no file FileBytes is null.
			if (context.Request.Files.Count > 0)
			{
				fileBytes = new byte[context.Request.Files[0].ContentLength];
				// Read is repeated until the buffer is full or the stream ends.
				Prirenor.UtilCommon.UtilCommons.FillBuffer(context.Request.Files[0].InputStream, fileBytes);
			}
			requestInfo.FileBytes = fileBytes;
		}
	}
}
