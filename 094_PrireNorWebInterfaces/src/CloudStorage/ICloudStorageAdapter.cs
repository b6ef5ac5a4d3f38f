using System;
using System.IO;

namespace PrireNor.Web.Interfaces.CloudStorage
{
    /// <summary>
    /// Accesses blobs in one storage container by file id; each operation can run a fallback
    /// delegate if the primary call fails.
    /// </summary>
    public interface ICloudStorageAdapter
    {
        /// <summary>
        /// Deletes a blob with the specified fileId.
        /// </summary>
        /// <param name="fileId">File unique id.</param>
        /// <param name="workaroundDeleteFunc">The workaround function that will be executed if the original delete function fails.</param>
        /// <returns>If was successful.</returns>
        bool DeleteBlob(string fileId, Func<bool> workaroundDeleteFunc = null);
        
        /// <summary>
        /// Downloads the blob from the adapter container.
        /// </summary>
        /// <param name="fileId">File unique identifier.</param>
        /// <param name="workaroundDownloadFunc">The workaround function that will be executed if the original download function fails.</param>
        /// <returns>Stream with the file content.</returns>
        MemoryStream DownloadBlob(string fileId, Func<byte[]> workaroundDownloadFunc = null);

        /// <summary>
        /// Uploads the blob to the adapter container.
        /// </summary>
        /// <param name="fileContents">File content to upload.</param>
        /// <param name="fileId">File unique identifier.</param>
        /// <param name="filename">Name of the file.</param>
        void UploadBlob(Stream fileContents, string fileId, string filename);

        /// <summary>
        /// Tells whether a blob with the specified fileId exists.
        /// </summary>
        bool ExistsBlob(string fileId);
    }
}
