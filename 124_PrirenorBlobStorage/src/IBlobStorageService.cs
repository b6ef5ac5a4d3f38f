using System.Collections.Generic;
using System.IO;

namespace Prirenor.BlobStorage
{
    /// <summary>
    /// A store of files (blobs) kept by id.
    /// </summary>
    public interface IBlobStorageService
    {
        bool IsBlobStorageAvailable();

        void UploadBlob(string fileId, string filename, Stream fileContents);

        /// <summary>
        /// False when there was no blob of that id.
        /// </summary>
        bool DeleteBlob(string fileId);

        bool ExistsBlob(string fileId);

        /// <summary>
        /// The contents in a MemoryStream, or null when there is no blob of that id.
        /// </summary>
        Stream DownloadBlob(string fileId);

        /// <summary>
        /// Total size in bytes of the stored blobs.
        /// </summary>
        long GetStoredFilesSize();

        /// <summary>
        /// Id of the largest stored blob, or null when the store is empty.
        /// </summary>
        string GetLargestFile();

        /// <summary>
        /// Ids of the stored blobs; a negative amount lists them all.
        /// </summary>
        IEnumerable<string> ListStoredFiles(int fileAmount);
    }
}
