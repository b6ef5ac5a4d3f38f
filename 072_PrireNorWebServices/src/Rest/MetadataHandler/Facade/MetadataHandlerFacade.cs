/*
 * Carries out ECM file operations for the metadata handler by turning a client request object into
 * calls on the content manager facade. Almost every public operation takes the same path:
 * CheckRequestInfo builds a FileUploadInfo, resolves work item and scope from the previous page
 * cache and writes them back into the request; GetMetadataRequest copies the form id and xpath
 * context; the content manager does the work; and GetJSON combines the resulting status with the
 * upload details into a JSON string. Context must be set before any such call, because the page
 * cache is found through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;

using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Defs.BL;
using static PrireNor.Defs.CECMOperations;
using static PrireNor.Defs.CECMStatus;
using PrireNor.EntityManager.Entities;
using PrireNor.Render.JQuery;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.View;
using PrireNor.UI.Util.ContentManagement;
using PrireNor.Web.Services.Rest.MetadataHandler.Model.ValueObject;
using PrireNor.WFES.DA;
using PrireNor.PAL;
using Prirenor.BusinessEntities.ECM;
using Prirenor.Injection;
using PrireNor.Cache;
using System.Web.Caching;
using System.Data;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.Rest.MetadataHandler.Facade
{
    /// <summary>
    /// Web Service Facade for Metadata
    /// </summary>
    public class MetadataHandlerFacade
    {
        #region Attributes

        /// <summary>
        /// Credential Object
        /// </summary>
        private ICredential _credential;

        /// <summary>
        /// Content Manager BL Facade
        /// </summary>
        private IBLContentManager _contentManagerFacade;

        /// <summary>
        /// Application Settings BL Facade
        /// </summary>
        private IBLApplicationSettings _applicationSettingsFacade; 

        /// <summary>
        /// HTTP context used to reach the previous page cache; the constructor does not set it.
        /// </summary>
        private HttpContext _context;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the content manager facade.
        /// </summary>
        private IBLContentManager ContentManagerFacade
        {
            get { return _contentManagerFacade; }
        }

        /// <summary>
        /// Gets the application settings facade.
        /// </summary>
        private IBLApplicationSettings ApplicationSettingsFacade
        {
            get { return _applicationSettingsFacade; }
        }

        /// <summary>
        /// Must be assigned before any operation that goes through CheckRequestInfo, which builds a
        /// render context from it.
        /// </summary>
        public HttpContext Context
        {
            get
            {
                return _context; 
            }
            set
            {
                _context = value;
            }
        }

        /// <summary>
        /// Credential
        /// </summary>
        public ICredential Credential
        {
            get
            {
                return _credential;
            }
            set
            {
                _credential = value;
            }
        }
        #endregion

        #region Lifecycle

        /// <summary>
        /// Scope Manager
        /// </summary>
        private IScopeManager _scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:MetadataHandlerFacade" /> class. 
        /// </summary>
        /// <param name="credential">The user credential</param>
        /// <param name="contentManagerFacade">The content manager facade</param>
        /// <param name="applicationSettingsFacade">The application settings facade</param>
        internal MetadataHandlerFacade(ICredential credential, IBLContentManager contentManagerFacade, IBLApplicationSettings applicationSettingsFacade)
        {
            // Only the two business facades are stored; every operation delegates its real work to
            // them.
            _contentManagerFacade = contentManagerFacade;
            _applicationSettingsFacade = applicationSettingsFacade;
        }

        #endregion

        public String[] DummyMethodToDelete(int param1)
        {
            return new string[0];
        }

        #region ECM Methods

        /// <summary>
        /// Get the ECM metadata, based on Scope, file fields and attributes used in form
        /// </summary>
        /// <param name="metadataRequestInfo">Metadata request information</param>
        /// <returns>List of ECMMetadata Values</returns>
        public List<CECMMetadataValue> GetECMMetadata(ECMMetadataRequestInfo metadataRequestInfo)
        {
            // Starts empty so that when metadata is switched off the caller still gets a list to
            // iterate rather than null.
            List<CECMMetadataValue> ecmMetadata = new List<CECMMetadataValue>();

            // When the ECMwithoutMetadata setting is true, the request is not checked and no
            // lookup is made.
            if (Prirenor.Settings.CSettingsFactory.Settings["ECMwithoutMetadata"] != "true")
            {
                // Resolves work item and scope first, so the upload info passed to GetMetadata
                // carries the scope id.
                FileUploadInfo UploadInfo = this.CheckRequestInfo(metadataRequestInfo);

                MetadataRequest request = this.GetMetadataRequest(metadataRequestInfo);

                ecmMetadata = this.ContentManagerFacade.GetMetadata(UploadInfo, request);

                return ecmMetadata;
            }

            return ecmMetadata;
        }

        /// <summary>
        /// Updates the associated metadata to a scope
        /// </summary>
        /// <param name="metadataRequestInfo">Metadata request information</param>
        /// <param name="metadataValues">Metadata values.</param>
        /// <returns>Json response</returns>
        public string UpdateECMMetadata(ECMMetadataRequestInfo metadataRequestInfo, Dictionary<string, object> metadataValues)
        {
            FileUploadInfo UploadInfo = this.CheckRequestInfo(metadataRequestInfo);

            // The returned list is the set of definitions the client values are written into; with
            // metadata switched off it is empty, so nothing is applied and an empty list is sent.
            List<CECMMetadataValue> ecmMetadata = this.GetECMMetadata(metadataRequestInfo);

            MetadataRequest request = this.GetMetadataRequest(metadataRequestInfo);

            // Writes the client values into the fetched list in place, which is then sent as the
            // new metadata.
            this.UpdateMetadataObject(ecmMetadata, metadataValues);

            ECMStatus ecmStatus = this.ContentManagerFacade.updateScopeMetadata(UploadInfo, request, ecmMetadata);

            return this.GetJSON(UploadInfo, request, ecmStatus);
        }

        /// <summary>
        /// Updates the associated content to a scope
        /// </summary>
        /// <param name="metadataRequestInfo">Metadata request information</param>
        /// <param name="fileBytes">File bytes.</param>
        /// <returns>Json response</returns>
        public string UpdateECMFileContent(ECMMetadataRequestInfo metadataRequestInfo, byte[] fileBytes)
        {
            FileUploadInfo UploadInfo = this.CheckRequestInfo(metadataRequestInfo);

            MetadataRequest request = this.GetMetadataRequest(metadataRequestInfo);

            // Only the upload info and bytes reach the content manager; the metadata request is
            // used just for the JSON reply.
            ECMStatus ecmStatus = this.ContentManagerFacade.UpdateFileContent(UploadInfo, fileBytes);

            return this.GetJSON(UploadInfo, request, ecmStatus);
        }

        /// <summary>
        /// Gets the properties of a given file: Name, Content Type and Extension.
        /// </summary>
        /// <param name="metadataRequestInfo">Metadata request information</param>
        /// <returns>Json response</returns>
        public string GetFileProperties(ECMMetadataRequestInfo metadataRequestInfo)
        {
            FileUploadInfo UploadInfo = this.CheckRequestInfo(metadataRequestInfo);

            // Same full xpath CheckRequestInfo builds; it keys both the scope lookup and the
            // ECMFiles cache.
            string fullXpath = PrireNor.PAL.XPath.XPathUtil.ConcatXPath(metadataRequestInfo.XpathContext, metadataRequestInfo.XPath);
            // Null when IdFileUpload is not positive, no scope is found, or no file at the xpath
            // has that id.
            ECMFileUploadRecord fileRecord = this.GetFileUploadRecord(metadataRequestInfo, fullXpath);

            if (fileRecord == null)
            {
                throw new Exception("File Not Found.");
            }

            ECMStatus ecmStatus = fileRecord.getEcmStatus();

            long? IdWorkItem = fileRecord.getIdCheckoutWorkitem();

            // A record with no check-out work item gets the request's work item as third argument
            // and null as second; otherwise the check-out work item and the request's work item
            // are both passed.
            if (!IdWorkItem.HasValue)
            {
                IdWorkItem = metadataRequestInfo.IdWorkitem;
                // IdWorkitem here is the value CheckRequestInfo left on the request, not
                // necessarily the one the client sent.
                RenderUtil.getActionResponse(ref ecmStatus, null, IdWorkItem);
            }
            else
            {
                IdWorkItem = fileRecord.getIdCheckoutWorkitem();
                RenderUtil.getActionResponse(ref ecmStatus, IdWorkItem, metadataRequestInfo.IdWorkitem);
            }
            // The status may have been changed through ref, so it is written back onto the record,
            // which can be an element of the cached ECMFiles list.
            fileRecord.setEcmStatus(ecmStatus);

            MetadataRequest request = this.GetMetadataRequest(metadataRequestInfo);

            return this.GetJSON(UploadInfo, request, ecmStatus);
        }

        /// <summary>
        /// Check-out, cancel and delete follow the same check, request, content manager call, JSON
        /// sequence and differ only in the content manager method.
        /// </summary>
        public string CheckOut(ECMMetadataRequestInfo metadataRequestInfo)
        {
            FileUploadInfo UploadInfo = this.CheckRequestInfo(metadataRequestInfo);

            MetadataRequest request = this.GetMetadataRequest(metadataRequestInfo);

            ECMStatus ecmStatus = this.ContentManagerFacade.checkoutFile(UploadInfo);

            return this.GetJSON(UploadInfo, request, ecmStatus);
        }

        public string CancelCheckOut(ECMMetadataRequestInfo metadataRequestInfo)
        {
            FileUploadInfo UploadInfo = this.CheckRequestInfo(metadataRequestInfo);

            MetadataRequest request = this.GetMetadataRequest(metadataRequestInfo);

            ECMStatus ecmStatus = this.ContentManagerFacade.CancelCheckOut(UploadInfo);

            return this.GetJSON(UploadInfo, request, ecmStatus);
        }

        /// <summary>
        /// Deletes the ECM file associated to a xpath
        /// </summary>
        /// <param name="metadataRequestInfo">Metadata request information</param>
        /// <returns>Json response</returns>
        public string Delete(ECMMetadataRequestInfo metadataRequestInfo)
        {
            FileUploadInfo UploadInfo = this.CheckRequestInfo(metadataRequestInfo);

            MetadataRequest request = this.GetMetadataRequest(metadataRequestInfo);

            ECMStatus ecmStatus = this.ContentManagerFacade.deleteFile(UploadInfo);

            return this.GetJSON(UploadInfo, request, ecmStatus);
        }

        /// <summary>
        /// Uploads the file.
        /// </summary>
        /// <param name="metadataRequestInfo">Metadata request information</param>
        /// <param name="metadataValues">Metadata values.</param>
        /// <param name="fileBytes">File bytes.</param>
        /// <returns>Json response</returns>
        public string UploadECMFile(ECMMetadataRequestInfo metadataRequestInfo, Dictionary<string, object> metadataValues, byte[] fileBytes)
        {
            FileUploadInfo UploadInfo = this.CheckRequestInfo(metadataRequestInfo);

            // Fetches the metadata definitions before uploading so the client values can be
            // applied and sent with the file.
            List<CECMMetadataValue> ecmMetadata = this.GetECMMetadata(metadataRequestInfo);

            MetadataRequest request = this.GetMetadataRequest(metadataRequestInfo);

            this.UpdateMetadataObject(ecmMetadata, metadataValues);

            // The new id is stored on UploadInfo so the JSON reply carries it; Convert.ToInt32
            // throws if the returned value cannot be represented as an int.
            UploadInfo.IdFileUpload = Convert.ToInt32(this.ContentManagerFacade.UploadFile(UploadInfo, request, UploadInfo.FileName, fileBytes, ecmMetadata));

            // The file was just handed to the content manager: busy (nothing offered) until it is stored.
            ECMStatus ecmStatus = ECMStatus.Busy;

            return this.GetJSON(UploadInfo, request, ecmStatus);
        }

        /// <summary>
        /// Views the file.
        /// </summary>
        /// <param name="metadataRequestInfo">Metadata request information</param>
        /// <returns>File content response</returns>
        public ECMFileContent ViewFile(ECMMetadataRequestInfo metadataRequestInfo)
        {
            FileUploadInfo uploadInfo = this.CheckRequestInfo(metadataRequestInfo);

            // Content is fetched through the resolved upload info, so work item and scope must
            // resolve for the download to proceed.
            CFileContent fileContent = this.ContentManagerFacade.getFileContent(uploadInfo);

            // Defaults to attachment when the setting is absent, and is lower-cased so Inline or
            // INLINE are accepted.
            var contentDispositionMethod = ApplicationSettingsFacade.GetAppSetting("ContentDispositionMethod", "attachment").ToLower();

            // Any other value, such as download, falls back to attachment, so the result is always
            // one of the two.
            if (contentDispositionMethod != "inline" && contentDispositionMethod != "attachment")
            {
                contentDispositionMethod = "attachment";
            }

            // The file name is the one from the request, not read from the stored content.
            return new ECMFileContent(fileContent, contentDispositionMethod, uploadInfo.FileName);
        }

        /// <summary>
        /// Returns the content manager's failed scheduled jobs without resolving the request, so no
        /// page cache or Context is needed.
        /// </summary>
        public List<AsyncECMJob> GetFailedScheduledJobs(ECMMetadataRequestInfo eCMMetadataRequestInfo)
        {
            return this.ContentManagerFacade.GetFailedScheduledJobs();
        }

        public void RetryECMPendingScheduledJob(ECMMetadataRequestInfo eCMMetadataRequestInfo)
        {
            // Only IdJob is read; no scope or work item resolution happens.
            this.ContentManagerFacade.RetryECMPendingScheduledJob(eCMMetadataRequestInfo.IdJob);
        }

        public bool IsFileOnECM(ECMMetadataRequestInfo eCMMetadataRequestInfo)
        {
            // Only IdFileUpload is read, and a -1 is passed through as is rather than turned into
            // null as in CheckRequestInfo.
            return this.ContentManagerFacade.IsFileOnECM(eCMMetadataRequestInfo.IdFileUpload);
        }

        #endregion

        #region auxiliar functions

        /// <summary>
        /// Checks the information regarding to the scope and scopeable.
        /// It is because at first (before ECM 4.2) the handler did not use scope, 
        /// but it let us do a "cheat" in order to get the metadata using the xpath.
        /// But there are some scenarios where this approach is impossible, 
        /// where the entity from
        /// the form (V4.x) is not the same context where the files live.
        /// </summary>
        /// <returns>The check request information.</returns>
        /// <param name="metadataRequestInfo">Metadata request information.</param>
        private FileUploadInfo CheckRequestInfo(ECMMetadataRequestInfo metadataRequestInfo)
        {
            // Besides building the result this changes the request: IdScope and usually IdWorkitem
            // are overwritten, and callers read those updated values in later steps.
            FileUploadInfo result = new FileUploadInfo();

            // -1 marks no file and becomes null; any other value, including 0, is kept.
            result.IdFileUpload = metadataRequestInfo.IdFileUpload != -1 ? metadataRequestInfo.IdFileUpload : (long?)null;
            result.FullXPath = PrireNor.PAL.XPath.XPathUtil.ConcatXPath(metadataRequestInfo.XpathContext, metadataRequestInfo.XPath);
            result.IdAttribute = metadataRequestInfo.IdAttrib;
            result.CurrentAction = metadataRequestInfo.CurrentAction;
            result.FileName = metadataRequestInfo.FileName;
            result.RenderName = metadataRequestInfo.RenderName;
            // On normal forms the work item is required: GetWorkItemFromPreviousPageCache throws
            // when it is missing, so the .Value reads below always find a value.
            if (!metadataRequestInfo.IsSummaryForm)
            {
                result.IdWorkItem = (long?)this.GetWorkItemFromPreviousPageCache();
                metadataRequestInfo.IdWorkitem = result.IdWorkItem.Value;
                // The scope comes from the work item's row, so the work item must have a scope
                // recorded, since its Id is read straight away.
                var xScope = this.GetCaseScope(metadataRequestInfo.IdWorkitem);
                metadataRequestInfo.IdScope = xScope.Id;
                metadataRequestInfo.IdWorkitem = result.IdWorkItem.Value;
            }
            else
            {
                // On summary forms a missing page cache or work item is tolerated and leaves
                // IdWorkItem null.
                try
                {
                    result.IdWorkItem = (long?)this.GetWorkItemFromPreviousPageCache();
                }
                catch
                {
                    result.IdWorkItem = null;
                }

                // Here the scope is the page cache's current scope rather than the work item's
                // scope.
                var renderContext = new PrireNorRenderContext(this.Context);
                PageCache pageCache = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(renderContext);
                metadataRequestInfo.IdScope = pageCache.Context.ScopeContext.CurrentScope.Id;
                // Without a work item the client's IdWorkitem stays on the request.
                if (result.IdWorkItem != null)
                {
                    metadataRequestInfo.IdWorkitem = result.IdWorkItem.Value;
                }
            }

            // Copied after both branches so the upload info carries whichever scope was resolved.
            result.IdScope = metadataRequestInfo.IdScope;

            return result;
        }

        /// <summary>
        /// Gets the object request for the upload web service
        /// </summary>
        /// <param name="metadataRequestInfo">Metadata request information</param>
        /// <returns>Object Request for filuploadhandler</returns>
        private MetadataRequest GetMetadataRequest(ECMMetadataRequestInfo metadataRequestInfo)
        {
            // Only the form id and xpath context are needed for the content manager calls and the
            // JSON reply.
            MetadataRequest request = new MetadataRequest();

            request.IdRender = metadataRequestInfo.IdRender;
            request.MetadataXPathContext = metadataRequestInfo.XpathContext;

            return request;
        }

        /// <summary>
        /// Updates the metadata object with information from client
        /// </summary>
        /// <param name="ecmMetadata">metadata object</param>
        /// <param name="metadataValues">Metadata values.</param>
        private void UpdateMetadataObject(List<CECMMetadataValue> ecmMetadata, Dictionary<string, object> metadataValues)
        {
            // Outer loop over client values, inner over definitions: each key sets the first
            // definition whose id matches ignoring case, e.g. key author updates a definition
            // Author.
            foreach (var item in metadataValues)
            {
                foreach (CECMMetadataValue md in ecmMetadata)
                {
                    if (string.Compare(md.getDefinition().getMetadataId(), item.Key, true) == 0)
                    {
                        md.setValue(item.Value);
                        // Stops at the first match, so a repeated definition id only receives the
                        // value once.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Configuration of Upload
        /// </summary>
        /// <param name="UploadInfo">Upload request information</param>
        /// <param name="metadataRequest">Metadata extractor information</param>
        /// <param name="responseA">Response from actions and visibility</param>
        /// <param name="status">Status.</param>
        /// <returns>Object necessary for upload web service</returns>
        private FileUploadConfiguration GetFileUploadConfiguration(FileUploadInfo UploadInfo, MetadataRequest metadataRequest, CContentManagerActionResponse responseA, ECMStatus status)
        {
            FileUploadConfiguration uploadConfiguration = new FileUploadConfiguration();

            uploadConfiguration.setIdAttrib(UploadInfo.IdAttribute);
            uploadConfiguration.setIdContentType(UploadInfo.IdContentType);
            uploadConfiguration.setIdFileUpload(UploadInfo.IdFileUpload);
            // CurrentAction is an int whose decimal text is parsed back into the enum, e.g. 4
            // becomes "4" and then (ECMOperations)4, since Enum.Parse accepts numeric strings even
            // without a matching named member.
            ECMOperations currentAction = (ECMOperations)Enum.Parse(typeof(ECMOperations), UploadInfo.CurrentAction.ToString());
            uploadConfiguration.setCurrentAction(currentAction);
            uploadConfiguration.setFileName(UploadInfo.FileName);
            uploadConfiguration.setIdRender(metadataRequest.IdRender);
            uploadConfiguration.setIdScope(UploadInfo.IdScope);
            uploadConfiguration.setIdWorkItem(UploadInfo.IdWorkItem);
            uploadConfiguration.setXpath(UploadInfo.FullXPath);
            uploadConfiguration.setXpathContext(metadataRequest.MetadataXPathContext);
            uploadConfiguration.setVisibilityOptions(responseA);
            uploadConfiguration.setRenderName(UploadInfo.RenderName);
            // The status is sent as its integer value.
            uploadConfiguration.setECMStatus((int)status);

            return uploadConfiguration;
        }

        /// <summary>
        /// Gets the json.
        /// </summary>
        /// <returns>The json.</returns>
        /// <param name="UploadInfo">Upload request information</param>
        /// <param name="metadataRequest">Metadata extractor information.</param>
        /// <param name="status">Status.</param>
        private string GetJSON(FileUploadInfo UploadInfo, MetadataRequest metadataRequest, ECMStatus status)
        {
            // status is passed by reference, so the value put into the configuration is whatever
            // getActionResponse leaves in it, alongside the visibility options it returns.
            CContentManagerActionResponse responseA = RenderUtil.getActionResponse(ref status, null, null);

            FileUploadConfiguration uploadConfiguration = this.GetFileUploadConfiguration(UploadInfo, metadataRequest, responseA, status);

            return RenderUtil.getStringJSONResponse(uploadConfiguration);
        }

        /// <summary>
        /// Gets the file 
        /// </summary>
        /// <param name="request">Metadata request information</param>
        /// <param name="xPath">XPath of field</param>
        /// <returns>File associated to xpath or null</returns>
        private ECMFileUploadRecord GetFileUploadRecord(ECMMetadataRequestInfo request, string xPath)
        {
            // Called for its effect on the request: it refreshes IdWorkitem and IdScope, which the
            // scope choice below reads.
            this.CheckRequestInfo(request);

            IScopeable xScope;
            // Normal forms use the work item's scope; summary forms use the scope id taken from
            // the page cache.
            if (!request.IsSummaryForm)
            {
                xScope = this.GetCaseScope(request.IdWorkitem);
            }
            else
            {
                xScope = _scopeManager.getScope(request.IdScope);
            }

            // A non-positive id, including -1 for no file, skips the lookup and returns null.
            if (request.IdFileUpload > 0 && xScope != null)
            {
                ArrayList ecmFiles = null;
                // File lists are cached under ECMFiles with the full xpath as key, so repeat
                // lookups of the same xpath skip reading the scope.
                var dataCache = PrireNor.Cache.CCacheManager.OperationCache.GetData("ECMFiles", xPath);

                if (dataCache != null)
                {
                    ecmFiles = (ArrayList)dataCache;
                }
                else
                {
                    ecmFiles = (ArrayList)xScope.getXPath(xPath);
                    CCacheManager.OperationCache.Add("ECMFiles", xPath, ecmFiles);
                }

                // Each element is cast to ECMFileUploadRecord, so the list at the xpath must hold
                // only such records.
                foreach (ECMFileUploadRecord file in ecmFiles)
                {
                    if (request.IdFileUpload == file.getId())
                    {
                        return file;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the scope where the carea attributes "lives"
        /// </summary>
        /// <returns>The scope where the carea attributes "lives".</returns>
        /// <param name="idWorkitem">Identifier workitem.</param>
        private IScopeable GetCaseScope(long idWorkitem)
        {
            // An unknown work item id yields no rows and therefore a null scope.
            DataTable tbWorkitem = this.GetWorkItemData(idWorkitem);
            if (tbWorkitem.Rows.Count > 0)
            {
                // DBNull passes the null check but its ToString is empty, so a work item with no
                // scope also yields null.
                if (tbWorkitem.Rows[0]["idWorkItemScope"] != null &&
                    tbWorkitem.Rows[0]["idWorkItemScope"].ToString().Length > 0)
                {
                    return _scopeManager.getScope(Convert.ToInt64(tbWorkitem.Rows[0]["idWorkItemScope"]));
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the work item data.
        /// </summary>
        /// <returns>The work item data.</returns>
        /// <param name="idWorkitem">Identifier workitem.</param>
        private DataTable GetWorkItemData(long idWorkitem)
        {
            // A new data-access object is made on each call; the row is not cached here.
            return new CWorkItemManagerDA().getWorkItemById(idWorkitem);
        }

        /// <summary>
        /// Gets the work item from previous page cache.
        /// </summary>
        /// <returns>The work item from previous page cache.</returns>
        private long GetWorkItemFromPreviousPageCache()
        {
            // The -1 start value never reaches the caller: both failure paths throw, so callers
            // get a real id or an exception.
            long result = -1;
            var renderContext = new PrireNorRenderContext(this.Context);
            PageCache pageCache = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(renderContext);
            if (pageCache == null)
            {
                throw new Exception("Page Cache Not Found.");
            }

            // The page cache context must be a ProcessResponseContext, otherwise the cast throws.
            if (((ProcessResponseContext)pageCache.Context).IdWorkItem != null)
            {
                result = ((ProcessResponseContext)pageCache.Context).IdWorkItem.Value;
            }
            else
            {
                throw new Exception("WorkItem Not Found in Page Cache");
            }

            return result;
        }

        #endregion
    }
}
