using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.ECM;
using Prirenor.Metadata.ECM;

namespace PrireNor.Defs
{
    /// <summary>
    /// Interface that represents the Content Manager BL
    /// </summary>
    public interface IBLContentManager : IDisposable
    {
        /// <summary>
        /// Returns the metadata values from the current content
        /// </summary>
        /// <param name="fileUploadInfo">Upload info request</param>
        /// <param name="metadataRequest">Metadata request type</param>
        /// <returns>List of documents metadata</returns>
        List<CECMMetadataValue> GetMetadata(FileUploadInfo fileUploadInfo, MetadataRequest metadataRequest);

        /// <summary>
        /// Uploads a file to the ECM
        /// </summary>
        /// <param name="fileUploadRequest">Upload info request</param>
        /// <param name="fileName">File name, including the extension</param>
        /// <param name="fileContent">Byte array of the File</param>
        /// <returns>Returns the file Id on the ECM Provider</returns>
        long UploadFile(FileUploadInfo fileUploadRequest, MetadataRequest metadataRequest, string fileName, byte[] fileContent, List<CECMMetadataValue> metadataValues);

        /// <summary>
        /// Retrieves a file content from the ECM
        /// </summary>
        /// <param name="fileUploadInfo">Upload info request</param>
        /// <returns>File content as a byte array</returns>
        CFileContent getFileContent(FileUploadInfo fileUploadInfo);

        /// <summary>
        /// Returns a status code instead of throwing, so callers must check the result.
        /// </summary>
        CECMStatus.ECMStatus updateScopeMetadata(FileUploadInfo fileRequestInfo, MetadataRequest metadataRequest, List<CECMMetadataValue> documentMetadata);

        /// <summary>
        /// Callers must check the returned status, since a failed delete is reported through it.
        /// </summary>
        CECMStatus.ECMStatus deleteFile(FileUploadInfo fileUploadInformation);

        /// <summary>
        /// A successful checkout should be followed by an update or by CancelCheckOut.
        /// </summary>
        CECMStatus.ECMStatus checkoutFile(FileUploadInfo fileUploadInfo);

        /// <summary>
        /// Cancels the check out.
        /// </summary>
        /// <param name="fileUploadInfo">The file upload info.</param>
        CECMStatus.ECMStatus CancelCheckOut(FileUploadInfo fileUploadInfo);

        /// <summary>
        /// The dictionary pairs each status with its link text, so callers look up the entry for
        /// the status they need.
        /// </summary>
        Dictionary<CECMStatus.ECMStatus, string> getEditFileLinkReference(FileUploadInfo fileUploadInfo);

        /// <summary>
        /// Replaces the content only; the metadata is changed through updateScopeMetadata.
        /// </summary>
        CECMStatus.ECMStatus UpdateFileContent(FileUploadInfo fileUploadInfo, byte[] fileContent);

        /// <summary>
        /// Return if WebDav is enabled for this ECM Provider is enabled
        /// </summary>
        /// <returns>True if supports WebDav, otherwise false</returns>
        bool isWebDavEnabled();

        /// <summary>
        /// Gets the repository folder by id content type.
        /// </summary>
        /// <param name="idContentType">Content type identifier</param>
        PrireNor.ContentManager.CECMConfiguration GetRepositoryFolderByIdContentType(Guid? idContentType);

        /// <summary>
        /// Gets the failed scheduled jobs.
        /// </summary>
        List<AsyncECMJob> GetFailedScheduledJobs();

        /// <summary>
        /// Retries the asynchronous ecm.
        /// </summary>
        /// <param name="idItem">The id item.</param>
        void RetryECMPendingScheduledJob(long idItem);

        /// <summary>
        /// Determines whether [is file on ecm] [the specified id upload].
        /// </summary>
        /// <param name="idUpload">The id upload.</param>
        /// <returns>
        ///   <c>true</c> if [is file on ecm] [the specified id upload]; otherwise, <c>false</c>.
        /// </returns>
        bool IsFileOnECM(long idUpload);

        /// <summary>
        /// Determines whether [is file on e cm and exists] [the specified id upload].
        /// </summary>
        /// <param name="idUpload">The id upload.</param>
        /// <returns>
        ///   <c>true</c> if [is file on e cm and exists] [the specified id upload]; otherwise, <c>false</c>.
        /// </returns>
        bool? IsFileOnECMAndExists(long idUpload);

        /// <summary>
        /// Gets the ECM configuration parameters.
        /// </summary>
        /// <param name="idContentType">Content type identifier</param>
        ECMConfigurationParameters GetECMConfigurationParameters(Guid? idContentType);
    }
}
