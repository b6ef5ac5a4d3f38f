/*
 * Declares the repository operations the content manager uses, with types taken from several
 * separate CMIS 1.0 proxies: property lists from the ObjectService proxy, type and property
 * definitions from the RepositoryService proxy, folder entries from NavigationService and search
 * results from DiscoveryService. Same-named types in different proxy namespaces are distinct C#
 * types, so properties read through the versioning proxy must be copied before UpdateProperties
 * can take them.
 */
using System.Collections.Generic;

namespace PrireNor.ContentManager.CMIS
{
    /// <summary>
    /// The CMIS 1.0 operations on one configured repository.
    /// </summary>
    internal interface ICMISServices
    {
        string CreateDocument(string Filename, byte[] Content, CMIS10.ObjectService.cmisPropertiesType MetadataList, int idCase, long idFileUpload);

        byte[] DownloadFile(string ObjectId);

        List<CMIS10.ObjectService.cmisProperty> GetObjectUpdatableProperties(string objectId);

        List<CMIS10.RepositoryService.cmisTypeDefinitionType> GetECMTypesDocument(string Type);

        List<CMIS10.RepositoryService.cmisPropertyDefinitionType> GetUpdatableProperties(string Type);

        void UpdateProperties(string ObjectId, CMIS10.ObjectService.cmisPropertiesType Properties);

        void DeleteFile(string ObjectId);

        string CheckIn(string ObjectId, byte[] Content, string FileName);

        string CheckOut(string ObjectId);

        string CancelCheckOut(string ObjectId);

        CMIS10.RepositoryService.cmisRepositoryEntryType[] GetRepositories();

        CMIS10.RepositoryService.cmisRepositoryInfoType GetRepository(string id);

        List<CMIS10.NavigationService.cmisObjectInFolderType> GetFolder(string FolderId);

        CECMStatusTO GetCMISObjectStatus(string ObjectId);

        CMIS10.DiscoveryService.cmisObjectListType SearchFile(string FolderId, string FileName);

        string SearchFileId(string FolderId, string FileName);

        /// <summary>
        /// Because the key is a bool, the result holds at most two entries, one for true and one
        /// for false.
        /// </summary>
        Dictionary<bool, string> SearchFileById(string ObjectId);
    }
}
