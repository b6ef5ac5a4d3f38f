namespace Prirenor.Metadata.ECM
{
    /// <summary>
    /// The content manager settings of a content type.
    /// </summary>
    public class ECMConfigurationParameters
    {
        public ECMConfigurationParameters(string name, string displayName, string url, string user, string password, string ecmExternalId, string folderId, string documentTypeId)
            : this(name, displayName, url, user, password, ecmExternalId, folderId, documentTypeId, false, 3, 10000)
        {
        }

        public ECMConfigurationParameters(string name, string displayName, string url, string user, string password, string ecmExternalId, string folderId, string documentTypeId, bool isAsynchronous, int retries, int timeout)
        {
            Name = name;
            DisplayName = displayName;
            Url = url;
            User = user;
            Password = password;
            ECMExternalId = ecmExternalId;
            FolderId = folderId;
            DocumentTypeId = documentTypeId;
            IsAsynchronous = isAsynchronous;
            Retries = retries;
            Timeout = timeout;
        }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// The base address of the repository's services, without a trailing "/".
        /// </summary>
        public string Url { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// The repository id inside the content manager.
        /// </summary>
        public string ECMExternalId { get; set; }

        /// <summary>
        /// The id of the folder documents are stored in.
        /// </summary>
        public string FolderId { get; set; }

        /// <summary>
        /// The document type (object location) documents are created with.
        /// </summary>
        public string DocumentTypeId { get; set; }

        /// <summary>
        /// Documents are sent by the scheduler instead of at upload time.
        /// </summary>
        public bool IsAsynchronous { get; set; }

        /// <summary>
        /// The number of asynchronous attempts.
        /// </summary>
        public int Retries { get; set; }

        /// <summary>
        /// Milliseconds.
        /// </summary>
        public int Timeout { get; set; }
    }
}
