/*
 * Serves ECM file downloads: ViewFile turns the request's metadata description into a
 * FileUploadInfo, asks the content manager for the file content and wraps it with a
 * Content-Disposition choice read from application settings. Before any content is fetched,
 * CheckRequestInfo resolves the work item and scope, writes the resolved scope and work-item ids
 * back onto the incoming request object, and throws 403 Forbidden when the case handler denies the
 * credential access to the case. Context must be assigned before ViewFile, because every
 * page-cache lookup builds its render context from it.
 */
using System;
using System.Data;
using System.Net;
using System.Web;
using Prirenor.Injection;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.View;
using PrireNor.Web.Services.Rest.CaseHandler.Facade;
using PrireNor.Web.Services.Rest.MetadataHandler.Model.ValueObject;
using PrireNor.WFES.DA;

namespace PrireNor.Web.Services.Rest.MetadataFileHandler.Facade
{
	/// <summary>
	/// Implements the Facade to support the API services oriented to manage
	/// the operations on metadata files over ECM
	/// </summary>
	public class MetadataFileHandlerFacade
	{
		private ICredential _credential;
		private IBLContentManager _contentManagerFacade;
		private PrireNor.Defs.BL.IBLApplicationSettings _applicationSettingsFacade;

		private IBLContentManager ContentManagerFacade
		{
			get { return this._contentManagerFacade; }
		}

		private PrireNor.Defs.BL.IBLApplicationSettings ApplicationSettingsFacade
		{
			get { return _applicationSettingsFacade; }
		}

		private HttpContext _context; 
		public HttpContext Context
		{
			get { return _context; }
			set { _context = value; }
		}

		public ICredential Credential { get; set; }
		private IScopeManager _scopeManager = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;

		/// <summary>
		/// Stores the same credential in the private field and in the public Credential property;
		/// access checks read the property, so reassigning Credential later changes whose access is
		/// checked.
		/// </summary>
		internal MetadataFileHandlerFacade(ICredential credential, IBLContentManager contentManagerFacade, PrireNor.Defs.BL.IBLApplicationSettings applicationSettingsFacade)
		{
			this._credential = credential;
			Credential = this._credential;
			this._contentManagerFacade = contentManagerFacade;
			this._applicationSettingsFacade = applicationSettingsFacade;
		}

		public ECMFileContent ViewFile(ECMMetadataRequestInfo metadataRequestInfo)
		{
			FileUploadInfo requestInformation = this.CheckRequestInfo(metadataRequestInfo);
			CFileContent fileContent = ContentManagerFacade.getFileContent(requestInformation);
			// The setting is lower-cased, and anything other than inline or attachment falls back
			// to attachment; for example Inline becomes inline, while download becomes attachment.
			string configurationContentDisposition = ApplicationSettingsFacade.GetAppSetting("ContentDispositionMethod", "attachment").ToLower();
			configurationContentDisposition = (configurationContentDisposition != "inline" && configurationContentDisposition != "attachment") ? "attachment" : configurationContentDisposition;
			return new ECMFileContent(fileContent, configurationContentDisposition, requestInformation.FileName);
		}

		private FileUploadInfo CheckRequestInfo(ECMMetadataRequestInfo metadataRequestInfo)
		{
			FileUploadInfo fileInfo = new FileUploadInfo();
			// An upload id of -1 in the request means no upload id and is passed on as null.
			fileInfo.IdFileUpload = (metadataRequestInfo.IdFileUpload != -1) ? metadataRequestInfo.IdFileUpload : (long?)null;
			fileInfo.FullXPath = XPathUtil.ConcatXPath(metadataRequestInfo.XpathContext, metadataRequestInfo.XPath);
			fileInfo.IdAttribute = metadataRequestInfo.IdAttrib;
			fileInfo.CurrentAction = metadataRequestInfo.CurrentAction;
			fileInfo.FileName = metadataRequestInfo.FileName;
			fileInfo.RenderName = metadataRequestInfo.RenderName;
			// Two paths: outside summary forms the scope comes from the work item's database row;
			// on summary forms it comes from the page cache's current scope and a missing work
			// item is tolerated.
			if (!metadataRequestInfo.IsSummaryForm)
			{
				// not used but should be passed
				fileInfo.IdWorkItem = GetWorkItemFromPreviousPageCache();
				// The work item id from the page cache replaces whatever id the request carried,
				// and GetWorkItemFromPreviousPageCache throws if it cannot find one.
				metadataRequestInfo.IdWorkitem = (long)fileInfo.IdWorkItem;

				// check security
				IScopeable workItemScope = GetCaseScope(metadataRequestInfo.IdWorkitem);
				metadataRequestInfo.IdScope = workItemScope.Id;
				metadataRequestInfo.IdWorkitem = (long)fileInfo.IdWorkItem;
				if (!this.ValidateAccess(workItemScope.IdCase, this.Credential))
				{
					throw new System.Web.Http.HttpResponseException(HttpStatusCode.Forbidden);
				}
			}
			else
			{
				// Not used but should be passed
				try
				{
					fileInfo.IdWorkItem = GetWorkItemFromPreviousPageCache();
				}
				catch
				{
					// On summary forms any failure to read the work item leaves it null instead of
					// aborting the request.
					fileInfo.IdWorkItem = null;
				}

				// Check security
				PrireNorRenderContext ctx = new PrireNorRenderContext(this.Context);
				PageCache pageCache = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(ctx);
				if (!this.ValidateAccess(pageCache.Context.ScopeContext.CurrentScope.IdCase, this.Credential))
				{
					throw new System.Web.Http.HttpResponseException(HttpStatusCode.Forbidden);
				}

				//Fix metadata id scope
				metadataRequestInfo.IdScope = pageCache.Context.ScopeContext.CurrentScope.Id;
				// The request keeps its own work-item id when none was found in the cache.
				if (fileInfo.IdWorkItem != null)
				{
					metadataRequestInfo.IdWorkitem = (long)fileInfo.IdWorkItem;
				}
			}

			// Whichever path ran, the scope id copied here is the one just resolved above.
			fileInfo.IdScope = metadataRequestInfo.IdScope;
            return fileInfo;
		}

		private bool ValidateAccess(int idCase, ICredential credential)
		{
			// The case handler facade is resolved from the service locator on each check.
			ICaseHandlerFacade caseHandlerFacade = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<ICaseHandlerFacade>.Service;
			return caseHandlerFacade.HasAccessToCase(credential, idCase);
		}

		private long GetWorkItemFromPreviousPageCache()
		{
			long workItemID = -1;
			PrireNorRenderContext ctx = new PrireNorRenderContext(this.Context);
			PageCache pageCache = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(ctx);
			if (pageCache == null)
			{
				throw new Exception("Page Cache Not Found.");
			}
			// The cast assumes the previous page's context is a ProcessResponseContext; a cache
			// without a work item id throws instead of returning, so the -1 start value is never
			// returned.
			if (((ProcessResponseContext)pageCache.Context).IdWorkItem != null)
			{
				workItemID = ((ProcessResponseContext)pageCache.Context).IdWorkItem.Value;
			}
			else
			{
				throw new Exception("WorkItem Not Found in Page Cache");
			}
			return workItemID;
		}

		private IScopeable GetCaseScope(long idWorkitem)
		{
			DataTable CaseData = GetWorkItemData(idWorkitem);
			// A DBNull cell converts to an empty string, so the length check treats it like a
			// missing scope and the method returns null.
			if (CaseData.Rows.Count > 0 && CaseData.Rows[0]["idWorkItemScope"] != null && CaseData.Rows[0]["idWorkItemScope"].ToString().Length > 0)
			{
				return this._scopeManager.getScope(Convert.ToInt64(CaseData.Rows[0]["idWorkItemScope"]));
			}
			return null;
		}

		private DataTable GetWorkItemData(long idWorkitem)
		{
			CWorkItemManagerDA _wManager = new CWorkItemManagerDA();
			return _wManager.getWorkItemById(idWorkitem);
		}

		// Test method to fix ios developer parser variables on output json
		public string[] DummyMethodToDelete(int param1)
		{
			string[] arr = new string[] { };
			return arr;
		}
	}
}
