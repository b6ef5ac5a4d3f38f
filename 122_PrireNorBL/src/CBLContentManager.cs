using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.BusinessEntities.ECM;
using PrireNor.ContentManager;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Entities.DA;
using PrireNor.PAL;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Defs;
using Prirenor.Metadata.ECM;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the content manager (ECM) for 049's forms, 072's metadata handler and
    /// 041's ECM runner: documents live as 035's ECM upload records of a scope (its ECM data access
    /// keeps the asynchronous jobs), the ECM itself is 090's <see cref="IContentManagerFacade"/>.
    /// </summary>
    public class CBLContentManager : IBLContentManager
    {
        public List<CECMMetadataValue> GetMetadata(FileUploadInfo fileUploadInfo, MetadataRequest metadataRequest)
        {
            // A stored document's metadata values (090); before it is stored, its content type's definitions without values.
            ECMFileUploadRecord record = Record(fileUploadInfo);
            Guid contentType = ContentType(fileUploadInfo, record);
            if (record != null && !string.IsNullOrEmpty(record.getEcmId()))
            {
                return ContentManager.GetObjectMetadataAttributeValues(contentType, record.getEcmId());
            }
            return ContentManager.GetMetadataDefinition(contentType).Select(definition => new CECMMetadataValue(definition, null)).ToList();
        }

        public long UploadFile(FileUploadInfo fileUploadRequest, MetadataRequest metadataRequest, string fileName, byte[] fileContent, List<CECMMetadataValue> metadataValues)
        {
            // The file becomes a new record of the scope at its XPath (035); it reaches the ECM when the scope is saved.
            IScopeable scope = Scopes.getScope(fileUploadRequest.IdScope);
            ECMFileUploadRecord record = (ECMFileUploadRecord)scope.addRelation(fileUploadRequest.FullXPath);
            record.setFileName(fileName);
            record.setData((sbyte[])(Array)fileContent);
            record.setIdContentType(fileUploadRequest.IdContentType);
            record.setMetadataXPathContext(metadataRequest == null ? null : metadataRequest.MetadataXPathContext);
            record.setMetadata(Metadata(metadataValues));
            record.setEcmStatus(CECMStatus.ECMStatus.Busy);
            return record.getId();
        }

        public CFileContent getFileContent(FileUploadInfo fileUploadInfo)
        {
            // The record's own bytes, else the document's content from the ECM (090).
            ECMFileUploadRecord record = Record(fileUploadInfo);
            sbyte[] data = record.getData();
            CFileContent content = new CFileContent();
            content.setContent(data != null ? (byte[])(Array)data : ContentManager.GetFileContent(ContentType(fileUploadInfo, record), record.getEcmId()));
            content.setMimeType(System.Web.MimeMapping.GetMimeMapping(record.getFileName() ?? string.Empty));
            return content;
        }

        public CECMStatus.ECMStatus updateScopeMetadata(FileUploadInfo fileRequestInfo, MetadataRequest metadataRequest, List<CECMMetadataValue> documentMetadata)
        {
            ECMFileUploadRecord record = Record(fileRequestInfo);
            record.setMetadata(Metadata(documentMetadata));
            record.setMetadataModified(true);
            return record.getEcmStatus();
        }

        public CECMStatus.ECMStatus deleteFile(FileUploadInfo fileUploadInformation)
        {
            ECMFileUploadRecord record = Record(fileUploadInformation);
            new FileUploadDAECM().removeUploadRecord(record);
            return CECMStatus.ECMStatus.DELETED;
        }

        public CECMStatus.ECMStatus checkoutFile(FileUploadInfo fileUploadInfo)
        {
            // Checked out in the ECM (090) for the work item that asks.
            ECMFileUploadRecord record = Record(fileUploadInfo);
            ContentManager.CheckoutFile(ContentType(fileUploadInfo, record), record.getEcmId());
            record.setIdCheckoutWorkitem(fileUploadInfo.IdWorkItem);
            record.setEcmStatus(CECMStatus.ECMStatus.CHECKEDOUT);
            return record.getEcmStatus();
        }

        public CECMStatus.ECMStatus CancelCheckOut(FileUploadInfo fileUploadInfo)
        {
            ECMFileUploadRecord record = Record(fileUploadInfo);
            ContentManager.CancelCheckOut(ContentType(fileUploadInfo, record), record.getEcmId(), record.getFileName(), Context(fileUploadInfo, record));
            record.setIdCheckoutWorkitem(null);
            record.setEcmStatus(CECMStatus.ECMStatus.Checkedin);
            return record.getEcmStatus();
        }

        public Dictionary<CECMStatus.ECMStatus, string> getEditFileLinkReference(FileUploadInfo fileUploadInfo)
        {
            // The document copied to the edition (WebDAV) folder, with the link to edit it there (090).
            ECMFileUploadRecord record = Record(fileUploadInfo);
            byte[] content = getFileContent(fileUploadInfo).getContent();
            string link = ContentManager.SaveFileForEdit(record.getFileName(), content, Context(fileUploadInfo, record));
            return new Dictionary<CECMStatus.ECMStatus, string> { { record.getEcmStatus(), link } };
        }

        public CECMStatus.ECMStatus UpdateFileContent(FileUploadInfo fileUploadInfo, byte[] fileContent)
        {
            // The new content checked in to the ECM (090).
            ECMFileUploadRecord record = Record(fileUploadInfo);
            record.setEcmId(ContentManager.CheckinFile(ContentType(fileUploadInfo, record), record.getEcmId(), record.getFileName(), Context(fileUploadInfo, record), fileContent));
            record.setIdCheckoutWorkitem(null);
            record.setEcmStatus(CECMStatus.ECMStatus.Checkedin);
            return record.getEcmStatus();
        }

        public bool isWebDavEnabled()
        {
            return ContentManager.isWebDavEnabled();
        }

        public PrireNor.ContentManager.CECMConfiguration GetRepositoryFolderByIdContentType(Guid? idContentType)
        {
            return idContentType.HasValue ? ContentManager.GetRepositoryFolderByIdContentType(idContentType.Value) : null;
        }

        public List<AsyncECMJob> GetFailedScheduledJobs()
        {
            return new FileUploadDAECM().GetFailedScheduledJobs();
        }

        public void RetryECMPendingScheduledJob(long idItem)
        {
            // The failed job is queued again (035's job data): the scheduler's ECM runner takes it up.
            FileUploadDAECM ecm = new FileUploadDAECM();
            AsyncECMJob job = ecm.GetScheduledJob(idItem);
            job.SetRunningState(AsyncECMJobStatus.NOT_RUNNED);
            ecm.SaveScheduledJob(job);
        }

        public bool IsFileOnECM(long idUpload)
        {
            return new FileUploadDAECM().IsFileOnECM(idUpload);
        }

        public bool? IsFileOnECMAndExists(long idUpload)
        {
            return new FileUploadDAECM().IsFileOnECMAndExists(idUpload);
        }

        public ECMConfigurationParameters GetECMConfigurationParameters(Guid? idContentType)
        {
            return idContentType.HasValue ? ContentManager.GetAttributeConfigurationParameters(idContentType.Value) : null;
        }

        public void Dispose()
        {
        }

        private static IContentManagerFacade ContentManager
        {
            get { return ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service; }
        }

        private static IScopeManager Scopes
        {
            get { return ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service; }
        }

        /// <summary>The upload record of the scope at the request's XPath (035); null before the file is uploaded.</summary>
        private static ECMFileUploadRecord Record(FileUploadInfo info)
        {
            return info.IdFileUpload.HasValue ? (ECMFileUploadRecord)new FileUploadDAECM().GetFileUploadRecord(info) : null;
        }

        private static Guid ContentType(FileUploadInfo info, FileUploadRecord record)
        {
            return (record != null ? record.getIdContentType() : null) ?? info.IdContentType ?? Guid.Empty;
        }

        /// <summary>Where 090 keeps the document while it is edited: the record, its attribute and its owner.</summary>
        private static ECMFileContext Context(FileUploadInfo info, FileUploadRecord record)
        {
            IBaseEntity parent = record.getParentEntity();
            return new ECMFileContext(record.getId(), parent == null ? 0 : parent.getIdEnt(), parent == null ? 0 : parent.getId(), info.IdAttribute, ContentType(info, record), parent == null ? null : parent.getEntityName());
        }

        private static Dictionary<string, ECMFileUploadMetadata> Metadata(List<CECMMetadataValue> values)
        {
            Dictionary<string, ECMFileUploadMetadata> metadata = new Dictionary<string, ECMFileUploadMetadata>();
            foreach (CECMMetadataValue value in values ?? new List<CECMMetadataValue>())
            {
                ECMFileUploadMetadata item = new ECMFileUploadMetadata();
                item.setMetadataId(value.getDefinition().getMetadataId());
                item.setValue(value.getValue());
                metadata[item.getMetadataId()] = item;
            }
            return metadata;
        }
    }
}
