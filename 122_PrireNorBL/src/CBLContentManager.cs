using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.ECM;
using PrireNor.Defs;
using Prirenor.Metadata.ECM;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the content manager (ECM) for 042/049's forms and 041's ECM runner.
    /// Members whose work is not known from the tree throw NotImplementedException (see the
    /// part's notes).
    /// </summary>
    public class CBLContentManager : IBLContentManager
    {
        public List<CECMMetadataValue> GetMetadata(FileUploadInfo fileUploadInfo, MetadataRequest metadataRequest)
        {
            throw new NotImplementedException();
        }

        public long UploadFile(FileUploadInfo fileUploadRequest, MetadataRequest metadataRequest, string fileName, byte[] fileContent, List<CECMMetadataValue> metadataValues)
        {
            throw new NotImplementedException();
        }

        public CFileContent getFileContent(FileUploadInfo fileUploadInfo)
        {
            throw new NotImplementedException();
        }

        public CECMStatus.ECMStatus updateScopeMetadata(FileUploadInfo fileRequestInfo, MetadataRequest metadataRequest, List<CECMMetadataValue> documentMetadata)
        {
            throw new NotImplementedException();
        }

        public CECMStatus.ECMStatus deleteFile(FileUploadInfo fileUploadInformation)
        {
            throw new NotImplementedException();
        }

        public CECMStatus.ECMStatus checkoutFile(FileUploadInfo fileUploadInfo)
        {
            throw new NotImplementedException();
        }

        public CECMStatus.ECMStatus CancelCheckOut(FileUploadInfo fileUploadInfo)
        {
            throw new NotImplementedException();
        }

        public Dictionary<CECMStatus.ECMStatus, string> getEditFileLinkReference(FileUploadInfo fileUploadInfo)
        {
            throw new NotImplementedException();
        }

        public CECMStatus.ECMStatus UpdateFileContent(FileUploadInfo fileUploadInfo, byte[] fileContent)
        {
            throw new NotImplementedException();
        }

        public bool isWebDavEnabled()
        {
            throw new NotImplementedException();
        }

        public PrireNor.ContentManager.CECMConfiguration GetRepositoryFolderByIdContentType(Guid? idContentType)
        {
            throw new NotImplementedException();
        }

        public List<AsyncECMJob> GetFailedScheduledJobs()
        {
            throw new NotImplementedException();
        }

        public void RetryECMPendingScheduledJob(long idItem)
        {
            throw new NotImplementedException();
        }

        public bool IsFileOnECM(long idUpload)
        {
            throw new NotImplementedException();
        }

        public bool? IsFileOnECMAndExists(long idUpload)
        {
            throw new NotImplementedException();
        }

        public ECMConfigurationParameters GetECMConfigurationParameters(Guid? idContentType)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
