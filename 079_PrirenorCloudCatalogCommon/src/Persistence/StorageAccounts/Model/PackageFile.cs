using System;

namespace Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model
{
    /// <summary>
    /// A package file held in the server's storage account, with the link to upload or read it.
    /// </summary>
    public class PackageFile
    {
        public enum State
        {
            Pending,
            Uploaded,
            Completed,
            Error
        }

        public Guid Id { get; set; }
        public string FileName { get; set; }
        public string Extension { get; set; }
        public long Length { get; set; }
        public string FileContent { get; set; }
        public State FileState { get; set; }
        public Link FileLink { get; set; }

        public class Link
        {
            public string Href { get; set; }
        }
    }
}
