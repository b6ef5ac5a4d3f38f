using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.ECM
{
    /// <summary>
    /// A content manager repository with its connection per environment and its folders.
    /// </summary>
    public class EcmRepository : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.ECMRepository; }
        }

        public string DisplayName { get; set; }

        public List<EcmRepositoryEnvironments> Environments { get; set; }

        public List<EcmFolder> Folders { get; set; }
    }

    /// <summary>
    /// A folder of a repository, with its id per environment and its content types.
    /// </summary>
    public class EcmFolder : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.ECMFolder; }
        }

        public List<EcmFolderEnvironments> Environments { get; set; }

        public List<EcmContentType> ContentTypes { get; set; }
    }

    /// <summary>
    /// The connection of a repository in one environment.
    /// </summary>
    public class EcmRepositoryEnvironments
    {
        public EnvironmentType EnvironmentType { get; set; }

        public EcmRepositoryParameters Params { get; set; }
    }

    public class EcmRepositoryParameters
    {
        public string Url { get; set; }

        public string Username { get; set; }

        /// <summary>
        /// Stored encrypted or in plain text.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// The repository id inside the content manager.
        /// </summary>
        public string ExternalId { get; set; }

        public bool? IsAsynchronous { get; set; }

        public int? RetriesAsynchronous { get; set; }
    }

    /// <summary>
    /// The id of a folder in one environment.
    /// </summary>
    public class EcmFolderEnvironments
    {
        public EnvironmentType EnvironmentType { get; set; }

        public EcmFolderParameters Params { get; set; }
    }

    public class EcmFolderParameters
    {
        /// <summary>
        /// The folder id inside the content manager.
        /// </summary>
        public string ExternalId { get; set; }
    }
}
