using System;
using System.Collections.Generic;
using System.Reflection;
using PrireNor.Cache;
using PrireNor.Commons.Logger.EventLogCore;
using PrireNor.ContentManager.PropietaryLogic;
using PrireNor.Defs;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.ECM;
using Prirenor.Settings;
using Prirenor.Trace;
using Prirenor.UtilCommon;

namespace PrireNor.ContentManager.CMIS
{
    /// <summary>
    /// Wraps the CMIS object, versioning, navigation, discovery and repository services for one
    /// configured repository. All calls use that repository's ECMExternalId.
    /// </summary>
    internal class CCMISServices : ICMISServices
    {
        CECMConfiguration _Repository;
        CCMISServiceFactory cf;
        CCMISUtil cu;

        Tracer EntityManagerTracer
        {
            get
            {
                return TraceManager.GetTrace(PrireNorTraces.EntityManager);
            }
        }

        /// <summary>
        /// Key under which the ECMFolders list is read from the global cache.
        /// </summary>
        string _cacheCmisKey = "cmisKey";

        #region Constructor
        public CCMISServices( CECMConfiguration Repository)
        {
            _Repository = Repository;          

            cf = new CCMISServiceFactory();
            cu = new CCMISUtil();
        }
        #endregion

        /// <summary>
        /// Creates a document in CMIS Repository
        /// </summary>
        /// <param name="Filename">Document file name</param>
        /// <param name="Content">File content</param>
        /// <param name="MetadataList">List of metadata to associate to document</param>
        /// <param name="idCase">Id Case of process instance, to be used in calculate the path of the tree node to create.</param>
        /// <param name="idFileUpload">Id of File upload</param>
        /// <returns>Document Id</returns>
        public string CreateDocument(string Filename, byte[] Content, CMIS10.ObjectService.cmisPropertiesType MetadataList, int idCase, long idFileUpload)
        {           
            CMIS10.ObjectService.ObjectService service = cf.GetObjectService(_Repository);            
            CMimeTypesManager mimeManager = new CMimeTypesManager();
            CMIS10.ObjectService.cmisContentStreamType cst = new CMIS10.ObjectService.cmisContentStreamType();
            string DocumentId = string.Empty;

            //Create file object -------------------------------------------------------------
            cst.filename = Filename;
            // The MIME type is taken only from the file name extension.
            cst.mimeType = mimeManager.getMimeType(Filename);
            cst.stream = Content;
            // The stream is assigned before this check, but nothing is sent when the content is
            // null. An empty array passes the check and uploads with length "0".
            if (Content == null)
            {
                throw new Exception(" " + Filename + " is not a valid file. The file can not be empty.");
            }

            cst.length = Content.Length.ToString();

            CMIS10.ObjectService.cmisExtensionType ext = new CMIS10.ObjectService.cmisExtensionType();
            try
            {
                // The target folder is resolved first, so that both the duplicate search and the
                // create act on the same folder.
                string folderId = GetStoreFolderId(_Repository.Parameters, idCase, idFileUpload);
                // An existing file with the same name is deleted before the new upload, so the
                // upload replaces it. The delete removes every version of that file.
                DocumentId = SearchFileId(folderId, Filename);
                if (DocumentId.Length > 0)
                {
                    this.DeleteFile(DocumentId);
                }

                // Every upload is created as a major version.
                DocumentId = service.createDocument(_Repository.Parameters.ECMExternalId, MetadataList, folderId, cst,
                    CMIS10.ObjectService.enumVersioningState.major, null, null, null, ref ext);
            }
            catch (Exception ex)
            {
                //We are not handling the exception but only register in the event viewer
                if (ex.Message.IndexOf("A file or folder already exists.") == -1)
                {
                    RegisterErrorInEventLog(ex, "FileName: " + Filename);
                    Console.WriteLine(ex.Message);
                    throw;
                }
            }

            return DocumentId;
        }

        /// <summary>
        /// Gets the file
        /// </summary>
        /// <param name="ObjectId">File id</param>
        /// <returns>The file</returns>
        public byte[] DownloadFile(string ObjectId)
        {
            //Get the service
            CMIS10.ObjectService.ObjectService service = cf.GetObjectService(_Repository);
            return service.getContentStream(_Repository.Parameters.ECMExternalId, ObjectId, null, null, null, null).stream;
        }

        /// <summary>
        /// Gets the properties that are updatable in the specified document
        /// </summary>
        /// <param name="objectId">Document id</param>
        /// <returns>list of properties</returns>
        public List<CMIS10.ObjectService.cmisProperty> GetObjectUpdatableProperties(string objectId)
        {
            List<CMIS10.ObjectService.cmisProperty> PropList = new List<CMIS10.ObjectService.cmisProperty>();

            // Versions[0] is the newest entry that getAllVersions returns. If SearchObjectVersions
            // fails it returns null and the list stays empty.
            CMIS10.VersioningService.cmisObjectType[] Versions = SearchObjectVersions(objectId);
            if (Versions != null && Versions[0].properties.Items != null)
            {
                foreach (var item in Versions[0].properties.Items)
                {
                    //We will ignore cmis system properties, begin with cmis prefix and special sharepoint properties
                    if (!item.propertyDefinitionId.StartsWith("cmis:") && !item.propertyDefinitionId.StartsWith("_dlc_Doc"))
                    {
                        // Each property subtype keeps its typed array in a member named "value".
                        // Reflection reads it without a case per subtype.
                        PropertyInfo[] infos = (item.GetType()).GetProperties();
                        object value = null;

                        foreach (var info in infos)
                        {
                            //We need to filter the property, we need to find the value nested within the item.value
                            if (info.Name == "value")
                            {
                                value = info.GetValue(item, null);
                                break;
                            }
                        }

                        // A property without a value becomes a single empty string, so every
                        // returned property has at least one entry.
                        string[] valueList = new[] { string.Empty };

                        if (value != null) // Only if value is not null, in this case, dates, booleans and delimited text items
                        {
                            if (value.GetType() == typeof(Decimal?[]))
                            {
                                //Cast Decimal
                                Decimal?[] decimalList = (Decimal?[])value;
                                var length = decimalList.Length;
                                valueList = new string[length];

                                for (int i = 0; i < length; i++)
                                {
                                    // Null decimal entries stay null in valueList. Positions are
                                    // kept, so the values still line up.
                                    if (decimalList[i].HasValue)
                                    {
                                        valueList[i] = decimalList[i].ToString();
                                    }
                                }
                            }
                            else if (value.GetType() == typeof(DateTime?[]))
                            {
                                //Cast Date
                                DateTime?[] dateList = (DateTime?[])value;
                                var length = dateList.Length;
                                valueList = new string[length];

                                for (int i = 0; i < length; i++)
                                {
                                    if (dateList[i].HasValue && dateList[i].HasValue)
                                    {
                                        // Only the date part is kept, formatted with the current
                                        // culture. The time of day is lost.
                                        valueList[i] = dateList[i].Value.Date.ToString();
                                    }
                                }
                            }
                            else if (value.GetType() == typeof(bool[]))
                            {
                                //Cast Boolean
                                bool[] booleanList = (bool[])value;
                                var length = booleanList.Length;
                                valueList = new string[length];

                                for (int i = 0; i < length; i++)
                                {
                                    valueList[i] = booleanList[i] ? "True" : "False";
                                }
                            }
                            else
                            {
                                //Cast others
                                valueList = value as string[];
                            }
                        }

                        // Every property is rebuilt as a string property, whatever its original
                        // type.
                        CMIS10.ObjectService.cmisPropertyString PropertyItem = new CMIS10.ObjectService.cmisPropertyString
                        {
                            AnyAttr = item.AnyAttr,
                            displayName = item.displayName,
                            localName = item.localName,
                            propertyDefinitionId = item.propertyDefinitionId,
                            queryName = item.queryName,
                            value = valueList,
                        };
                        PropList.Add(PropertyItem);
                    }
                }
            }

            return PropList;
        }

        /// <summary>
        /// Retrieves the atributes of a cmis type, only first level atributes
        /// </summary>
        /// <param name="Type">Type id</param>
        /// <returns>List of cmis properties</returns>
        public List<CMIS10.RepositoryService.cmisTypeDefinitionType> GetECMTypesDocument(string Type)
        {
            List<CMIS10.RepositoryService.cmisTypeDefinitionType> typeDefs = new List<CMIS10.RepositoryService.cmisTypeDefinitionType>();

            CMIS10.RepositoryService.RepositoryService service = cf.GetRepositoryService(_Repository);

            CMIS10.RepositoryService.cmisTypeDefinitionListType children = new CMIS10.RepositoryService.cmisTypeDefinitionListType();
            // Only direct child types are returned. Their property definitions are not included
            // (the false flag).
            children = service.getTypeChildren(_Repository.Parameters.ECMExternalId, Type, false, null, "0", null);

            if (children != null && children.types != null)
            {
                foreach (CMIS10.RepositoryService.cmisTypeDefinitionType typeDef in children.types)
                {
                    typeDefs.Add(typeDef);
                }
            }

            return typeDefs;
        }

        /// <summary>
        /// Gets the properties that are updatable within the type
        /// First lvl properties
        /// </summary>
        /// <param name="Type">Type id</param>
        /// <returns>List of properties</returns>
        public List<CMIS10.RepositoryService.cmisPropertyDefinitionType> GetUpdatableProperties(string Type)
        {
            List<CMIS10.RepositoryService.cmisPropertyDefinitionType> PropList = new List<CMIS10.RepositoryService.cmisPropertyDefinitionType>();
            CMIS10.RepositoryService.RepositoryService service = cf.GetRepositoryService(_Repository);
            CMIS10.RepositoryService.cmisTypeDefinitionType cmpBaseType = null;

            try
            {
                // A failed type lookup is treated like a type with no properties, so the caller
                // gets an empty list.
                cmpBaseType = service.getTypeDefinition(_Repository.Parameters.ECMExternalId, Type, new CMIS10.RepositoryService.cmisExtensionType());
            }
            catch (Exception)
            {
                //Swallow exception
            }

            if (cmpBaseType != null && cmpBaseType.Items != null)
            {
                foreach (var item in cmpBaseType.Items)
                {
                    //We will ignore cmis system properties, begin with cmis prefix
                    if (!item.id.StartsWith("cmis:") && item.updatability == CMIS10.RepositoryService.enumUpdatability.readwrite)
                    {
                        PropList.Add(item);
                    }
                }
            }

            return PropList;
        }

        /// <summary>
        /// Updates the properties
        /// </summary>
        /// <param name="ObjectId">Document id</param>
        /// <param name="Properties">List of atributes</param>
        public void UpdateProperties(string ObjectId, CMIS10.ObjectService.cmisPropertiesType Properties)
        {
            //Sharepoint 2010 modify the object ID after checkin the document
            ObjectId = this.GetActualObjectId(ObjectId);

            //Get the service
            CMIS10.ObjectService.ObjectService service = cf.GetObjectService(_Repository);

            CMIS10.ObjectService.cmisExtensionType ext = new CMIS10.ObjectService.cmisExtensionType();
            string changeToken = string.Empty;
            // The empty change token is sent as is. The id may be replaced by the id the
            // repository returns.
            service.updateProperties(_Repository.Parameters.ECMExternalId, ref ObjectId,
                ref changeToken, Properties, ref ext);
        }

        /// <summary>
        /// Deletes the document
        /// </summary>
        /// <param name="ObjectId">Document id</param>
        public void DeleteFile(string ObjectId)
        {
            //Get the service
            CMIS10.ObjectService.ObjectService service = this.cf.GetObjectService(_Repository);

            CMIS10.ObjectService.cmisExtensionType ext = new CMIS10.ObjectService.cmisExtensionType();
            // The true flag deletes every version of the document, not just the given one.
            service.deleteObject(_Repository.Parameters.ECMExternalId, ObjectId, true, ref ext);
        }

        /// <summary>
        /// Checkin the document and creates a new version
        /// </summary>
        /// <param name="ObjectId">Document id</param>
        /// <param name="Content">Document content</param>
        /// <param name="FileName">File name</param>
        /// <returns></returns>
        public string CheckIn(string ObjectId, byte[] Content, string FileName)
        {
            CMIS10.VersioningService.VersioningService service = cf.GetVersioningService(_Repository);
            CMIS10.VersioningService.cmisExtensionType ext = new CMIS10.VersioningService.cmisExtensionType();

            CMIS10.VersioningService.cmisContentStreamType cst = null;
            CMimeTypesManager mimeManager = new CMimeTypesManager();

            // Null content checks in with no new stream, so only the version changes. Every
            // check-in is major.
            if (Content != null)
            {
                cst = new CMIS10.VersioningService.cmisContentStreamType();

                cst.filename = FileName;
                cst.mimeType = mimeManager.getMimeType(FileName);
                cst.stream = Content;
                cst.length = Content.Length.ToString();
            }

            // The id is passed by reference and replaced with the id of the new version, which is
            // what is returned.
            service.checkIn(_Repository.Parameters.ECMExternalId, ref ObjectId, true, null, cst, "", null, null, null, ref ext);
            return ObjectId;
        }

        /// <summary>
        /// Checkout the document
        /// </summary>
        /// <param name="ObjectId">Document id</param>
        /// <returns>Version id</returns>
        public string CheckOut(string ObjectId)
        {
            CMIS10.VersioningService.VersioningService service = cf.GetVersioningService(_Repository);
            CMIS10.VersioningService.cmisExtensionType ext = new CMIS10.VersioningService.cmisExtensionType();

            // The id is replaced with the id of the private working copy.
            service.checkOut(_Repository.Parameters.ECMExternalId, ref ObjectId, ref ext);
            return ObjectId;
        }

        /// <summary>
        /// Cancel the check-out stratus for the document
        /// </summary>
        /// <param name="ObjectId">Document id</param>
        /// <returns>The file id</returns>
        public string CancelCheckOut(string ObjectId)
        {
            string fileToCancel = null;
            string versionId = null;

            try
            {
                CMIS10.VersioningService.VersioningService versionService = cf.GetVersioningService(_Repository);
                CMIS10.ObjectService.ObjectService objectservice = cf.GetObjectService(_Repository);
                CCMISUtil cmisUtil = new CCMISUtil();
                CMIS10.VersioningService.cmisExtensionType ext = new CMIS10.VersioningService.cmisExtensionType();

                CMIS10.ObjectService.cmisExtensionType objExt = new CMIS10.ObjectService.cmisExtensionType();
                CMIS10.ObjectService.cmisPropertiesType properties = objectservice.getProperties(_Repository.Parameters.ECMExternalId, ObjectId, "*", objExt);
                CMIS10.ObjectService.cmisProperty prop = cmisUtil.searchForProperty(properties, "cmis:versionSeriesId");
                versionId = (string)cmisUtil.getPropertyValue(prop);
                CMIS10.VersioningService.cmisObjectType[] allVersions = versionService.getAllVersions(_Repository.Parameters.ECMExternalId, versionId, "*", false, ext);

                CMIS10.VersioningService.cmisProperty cmisPropId;
                CMIS10.VersioningService.cmisProperty cmisPropVersionLabel;

                // getAllVersions lists versions newest first, with the private working copy first
                // while checked out. When there are two or more entries, index 1 is therefore the
                // last checked-in version, which is the one that survives the cancel.
                if (allVersions.Length >= 2)
                {
                    cmisPropId = cmisUtil.searchForProperty(allVersions[1].properties, "cmis:objectId");
                    cmisPropVersionLabel = cmisUtil.searchForProperty(allVersions[1].properties, "cmis:versionLabel");
                }
                else
                {
                    cmisPropId = cmisUtil.searchForProperty(allVersions[0].properties, "cmis:objectId");
                    cmisPropVersionLabel = cmisUtil.searchForProperty(allVersions[0].properties, "cmis:versionLabel");
                }

                fileToCancel = (string)cmisUtil.getPropertyValue(cmisPropId);
                string versionLabel = (string)cmisUtil.getPropertyValue(cmisPropVersionLabel);

                // The version id and label are read before the cancel, because the working copy
                // and its properties are gone afterwards.
                versionService.cancelCheckOut(_Repository.Parameters.ECMExternalId, ObjectId, ref ext);
                // Ids may end in ";" plus the version label. The suffix is removed so the caller
                // gets the version-independent id. For example, "abc;2.0" with label "2.0" becomes
                // "abc".
                string sPatternToReplace = ";" + versionLabel;

                if (fileToCancel.Contains(sPatternToReplace))
                {
                    fileToCancel = fileToCancel.Replace(sPatternToReplace, "");
                }
            }
            catch (Exception)
            {
            }

            return fileToCancel;
        }

        /// <summary>
        /// Gets the ECM repositories
        /// </summary>
        /// <returns>list of repositories</returns>
        public CMIS10.RepositoryService.cmisRepositoryEntryType[] GetRepositories()
        {
            CMIS10.RepositoryService.RepositoryService rs = cf.GetRepositoryService(_Repository);
            CMIS10.RepositoryService.cmisRepositoryEntryType[] repositories = null;
            try
            {
                repositories = rs.getRepositories(null);
            }
            catch (Exception)
            {
                throw;
            }

            return repositories;
        }

        /// <summary>
        /// Gets repository information
        /// </summary>
        /// <param name="id">Repository id</param>
        /// <returns>Information</returns>
        public CMIS10.RepositoryService.cmisRepositoryInfoType GetRepository(string id)
        {
            CMIS10.RepositoryService.RepositoryService rs = cf.GetRepositoryService(_Repository);
            CMIS10.RepositoryService.cmisRepositoryInfoType repository = null;
            try
            {
                repository = rs.getRepositoryInfo(id, null);
            }
            catch (Exception ex)
            {
                // Adds the service URL to the log entry, to tell which repository endpoint failed.
                RegisterErrorInEventLog(ex, "RepositoryService URL: " + rs.Url);
                throw;
            }

            return repository;
        }

        /// <summary>
        /// Gets the subfolders of a folder
        /// </summary>
        /// <param name="FolderId">Folder id</param>
        /// <returns>list of subfolders</returns>
        public List<CMIS10.NavigationService.cmisObjectInFolderType> GetFolder(string FolderId)
        {
            List<CMIS10.NavigationService.cmisObjectInFolderType> folders = new List<CMIS10.NavigationService.cmisObjectInFolderType>();

            CMIS10.NavigationService.NavigationService service = cf.GetNavigationService(_Repository);

            // A null folder means the repository root.
            if (FolderId == null)
            {
                FolderId = cf.GetRepositoryService(_Repository).getRepositoryInfo(_Repository.Parameters.ECMExternalId, null).rootFolderId;
            }

            // A cache hit returns the cached spelling of the id, because ids are compared without
            // regard to case. Otherwise the id passes through unchanged.
            FolderId = GetFolderId(FolderId);

            // includeAllowableActions is false and skipCount is "0", so the first page of children
            // is returned with all properties.
            CMIS10.NavigationService.cmisObjectInFolderListType cmisFolder = service.getChildren(_Repository.Parameters.ECMExternalId, FolderId, "*", null, false,
                CMIS10.NavigationService.enumIncludeRelationships.none, null, false, null, "0", null);
            if (cmisFolder.objects != null)
            {
                foreach (CMIS10.NavigationService.cmisObjectInFolderType folder in cmisFolder.objects)
                {
                    // Documents are filtered out, so only child folders are returned.
                    if (folder != null && folder.@object != null && cu.GetPropertyValue(folder.@object.properties, "cmis:baseTypeId") == "cmis:folder")
                    {
                        folders.Add(folder);
                    }
                }
            }

            return folders;

        }

        /// <summary>
        /// Gets the status of the specified document
        /// </summary>
        /// <param name="ObjectId">Document id</param>
        /// <returns>Status</returns>
        public CECMStatusTO GetCMISObjectStatus(string ObjectId)
        {
            CMIS10.ObjectService.ObjectService service = cf.GetObjectService(_Repository);
            CECMStatusTO status = null;
            CCMISUtil cmisUtil = new CCMISUtil();
            CMIS10.ObjectService.cmisExtensionType ext = new CMIS10.ObjectService.cmisExtensionType();
            bool result = false;
            string location = null;

            // SearchFileById holds exactly one entry. Its key tells whether the document exists,
            // and its value holds the checked-out-by value.
            foreach (KeyValuePair<bool, string> item in SearchFileById(ObjectId))
            {
                result = item.Key;
                location = item.Value;
                break;
            }

            if (!result)
            {
                return new CECMStatusTO(CECMCMISStatus.ECMCMISStatus.DELETED, null);
            }

            // The checked-out-by value is read again only when the first read returned nothing. An
            // empty value means the document is not checked out.
            if (location == null || location == string.Empty)
            {
                CMIS10.ObjectService.cmisPropertiesType properties = service.getProperties(_Repository.Parameters.ECMExternalId, ObjectId, "*", ext);

                CMIS10.ObjectService.cmisProperty prop = cmisUtil.searchForProperty(properties, "cmis:versionSeriesCheckedOutBy");
                string checkoutBy = (string)cmisUtil.getPropertyValue(prop);

                if (checkoutBy == null || checkoutBy == string.Empty)
                {
                    status = new CECMStatusTO(CECMCMISStatus.ECMCMISStatus.PERSISTED, null);
                }
                else
                {
                    status = new CECMStatusTO(CECMCMISStatus.ECMCMISStatus.CHECKOUT, checkoutBy);
                }
            }
            else
            {
                status = new CECMStatusTO(CECMCMISStatus.ECMCMISStatus.CHECKOUT, location);
            }
            return status;
        }

        /// <summary>
        /// Searches a file in a folder and return the Id value.
        /// </summary>
        /// <param name="FolderId">Contains the folder Id to search in.</param>
        /// <param name="FileName">Contains the file name to search.</param>
        /// <returns>List of found file Ids.</returns>
        public CMIS10.DiscoveryService.cmisObjectListType SearchFile(string FolderId, string FileName)
        {
            CMIS10.DiscoveryService.cmisObjectListType cmisSearchResults = null;
            // The tree-mode setting is read on every call, and only the exact text "true", in any
            // casing, turns it on.
            string ECMSharepointStoreOnTreeMode = CSettingsFactory.Settings["ECMSharepointStoreOnTreeMode"];
            bool storeOnTreeMode = !string.IsNullOrEmpty(ECMSharepointStoreOnTreeMode) && ECMSharepointStoreOnTreeMode.ToLower().Equals("true");

            CMIS10.DiscoveryService.DiscoveryService service = cf.GetDiscoveryService(_Repository);
            string strSQL = String.Format("select * from cmis:document where in_folder('{0}') and cmis:name = '{1}'", EscapeQueryValue(FolderId), EscapeQueryValue(FileName));

            //For sharepoint server store file in tree mode needs to be modified the query ot use in_tree instead of in_folder.
            if (_Repository.ContentManagerType == ContentManagerType.SHAREPOINT && storeOnTreeMode)
            {
                strSQL = String.Format("select * from cmis:document where in_tree('{0}') and cmis:name = '{1}'", EscapeQueryValue(FolderId), EscapeQueryValue(FileName));
            }

            try
            {
                cmisSearchResults = service.query(_Repository.Parameters.ECMExternalId, strSQL, false, false, CMIS10.DiscoveryService.enumIncludeRelationships.none, null, null, "0", null, null);
            }
            catch //The folder does not exist
            {
                return null;
            }

            return cmisSearchResults;
        }

        /// <summary>
        /// Searches a file in a folder and return the Id value.
        /// </summary>
        /// <param name="FolderId">Contains the folder Id to search in.</param>
        /// <param name="FileName">Contains the file name to search.</param>
        /// <returns>Found file Id.</returns>
        public string SearchFileId(string FolderId, string FileName)
        {
            string FileId = string.Empty;
            string ECMSharepointStoreOnTreeMode = CSettingsFactory.Settings["ECMSharepointStoreOnTreeMode"];
            bool storeOnTreeMode = !string.IsNullOrEmpty(ECMSharepointStoreOnTreeMode) && ECMSharepointStoreOnTreeMode.ToLower().Equals("true");

            CMIS10.DiscoveryService.DiscoveryService service = cf.GetDiscoveryService(_Repository);
            string strSQL = String.Format("select * from cmis:document where in_folder('{0}') and cmis:name = '{1}'", EscapeQueryValue(FolderId), EscapeQueryValue(FileName));

            //For sharepoint server store file in tree mode needs to be modified the query ot use in_tree instead of in_folder.
            if (_Repository.ContentManagerType == ContentManagerType.SHAREPOINT && storeOnTreeMode)
            {
                strSQL = String.Format("select * from cmis:document where in_tree('{0}') and cmis:name = '{1}'", EscapeQueryValue(FolderId), EscapeQueryValue(FileName));
            }

            CMIS10.DiscoveryService.cmisExtensionType ext = new CMIS10.DiscoveryService.cmisExtensionType();
            try
            {
                CMIS10.DiscoveryService.cmisObjectListType cmisSearchResults = service.query(_Repository.Parameters.ECMExternalId, strSQL, false, false, CMIS10.DiscoveryService.enumIncludeRelationships.none, null, null, "0", ext, null);

                if (cmisSearchResults != null && cmisSearchResults.objects != null)
                {
                    // If several documents match, the id of the last one is kept.
                    foreach (CMIS10.DiscoveryService.cmisObjectType cmisObject in cmisSearchResults.objects)
                    {
                        CMIS10.DiscoveryService.cmisProperty cmisPropId = cu.searchForProperty(cmisObject.properties, "cmis:objectId");
                        FileId = (string)cu.getPropertyValue(cmisPropId);
                    }
                }
            }
            catch //The folder does not exist
            {
                //check the repository type for do not lost the previous sharepoint behaviour
                if (_Repository.ContentManagerType == ContentManagerType.SHAREPOINT)
                {
                    return string.Empty;
                }
            }

            return FileId;
        }

        /// <summary>
        /// Searches a file by its id and returns whether it exists and who has it checked out.
        /// </summary>
        /// <param name="ObjectId">Document id.</param>        
        /// <returns>Dictionary where key is "Is valid document (exists)" and Value is "Document location". </returns>
        public Dictionary<bool, string> SearchFileById(string ObjectId)
        {
            Dictionary<bool, string> result = new System.Collections.Generic.Dictionary<bool, string>();
            CCMISUtil cmisUtil = new CCMISUtil();

            try
            {
                //Get the service
                CMIS10.ObjectService.ObjectService service = cf.GetObjectService(_Repository);
                CMIS10.ObjectService.cmisExtensionType ext = new CMIS10.ObjectService.cmisExtensionType();
                CMIS10.ObjectService.cmisPropertiesType properties = service.getProperties(_Repository.Parameters.ECMExternalId, ObjectId, "*", ext);

                CMIS10.ObjectService.cmisProperty prop = cmisUtil.searchForProperty(properties, "cmis:versionSeriesCheckedOutBy");
                string checkoutBy = (string)cmisUtil.getPropertyValue(prop);
                // A null checked-out-by value still counts as an existing document; only an
                // exception marks it as missing.
                if (checkoutBy == null)
                {
                    result.Add(true, null);
                    return result;
                }

                result.Add(true, checkoutBy);
                return result;
            }
            catch (Exception ex) //The document does not exist
            {
                // Every failure is reported as not found, including connection errors, and is
                // logged as well.
                RegisterErrorInEventLog(ex);
                Console.WriteLine(ex.Message);
                result.Add(false, null);
                return result;
            }
        }

        /// <summary>
        /// Search for the actual ObjectId for this versionserie & versionlabel
        /// </summary>
        /// <param name="ObjectId">The id</param>
        /// <returns>The version object</returns>
        CMIS10.VersioningService.cmisObjectType[] SearchObjectVersions(string ObjectId)
        {
            string versionId = null;
            CMIS10.VersioningService.cmisObjectType[] allVersions = null;

            try
            {
                CMIS10.VersioningService.VersioningService versionService = cf.GetVersioningService(_Repository);
                CMIS10.ObjectService.ObjectService objectservice = cf.GetObjectService(_Repository);
                CCMISUtil cmisUtil = new CCMISUtil();
                CMIS10.VersioningService.cmisExtensionType ext = new CMIS10.VersioningService.cmisExtensionType();

                CMIS10.ObjectService.cmisExtensionType objExt = new CMIS10.ObjectService.cmisExtensionType();
                CMIS10.ObjectService.cmisPropertiesType properties = objectservice.getProperties(_Repository.Parameters.ECMExternalId, ObjectId, "*", objExt);
                CMIS10.ObjectService.cmisProperty prop = cmisUtil.searchForProperty(properties, "cmis:versionSeriesId");
                versionId = (string)cmisUtil.getPropertyValue(prop);

                allVersions = versionService.getAllVersions(_Repository.Parameters.ECMExternalId, versionId,
                    "*", false, ext);
            }
            catch (Exception ex)
            {
                RegisterErrorInEventLog(ex);
            }

            return allVersions;
        }

        /// <summary>
        /// Gets the actual objectid and checks for that file existance
        /// </summary>
        /// <param name="ObjectId">Object Id to remplace with the actual objectId</param>
        /// <returns>The new Object Id</returns>
        private string GetActualObjectId(string ObjectId)
        {
            try
            {
                string versionId = null;

                CMIS10.VersioningService.VersioningService versionService = cf.GetVersioningService(_Repository);
                CMIS10.ObjectService.ObjectService objectservice = cf.GetObjectService(_Repository);
                CCMISUtil cmisUtil = new CCMISUtil();
                CMIS10.VersioningService.cmisExtensionType ext = new CMIS10.VersioningService.cmisExtensionType();

                CMIS10.ObjectService.cmisExtensionType objExt = new CMIS10.ObjectService.cmisExtensionType();
                CMIS10.ObjectService.cmisPropertiesType properties = objectservice.getProperties(_Repository.Parameters.ECMExternalId, ObjectId, "*", objExt);
                CMIS10.ObjectService.cmisProperty prop = cmisUtil.searchForProperty(properties, "cmis:versionSeriesId");
                versionId = (string)cmisUtil.getPropertyValue(prop);
                // Asks for the latest major and minor version alike (the false flag), by version
                // series and not by the given id.
                CMIS10.VersioningService.cmisPropertiesType lastVersion = versionService.getPropertiesOfLatestVersion(_Repository.Parameters.ECMExternalId, versionId, false, false, "*", ext);
                var cmisPropId = cmisUtil.searchForProperty(lastVersion, "cmis:objectId");

                // cmisPropId is declared as the base property type. The cast reaches the id array;
                // only the first value is used.
                return ((CMIS10.VersioningService.cmisPropertyId)(object)cmisPropId).value[0].ToString();
            }
            catch //The document does not exist
            {
                return string.Empty;
            }
        }

        #region ErrorHandling
        /// <summary>
        /// This method is responsible for register an exception in the Windows Application Event Viewer (if is possible)
        /// </summary>
        /// <param name="ex">Exception to be registered</param>
        private void RegisterErrorInEventLog(Exception ex)
        {
            RegisterErrorInEventLog(ex, string.Empty);
        }

        /// <summary>
        /// This method is responsible for register an exception in the Windows Application Event Viewer (if is possible)
        /// </summary>
        /// <param name="ex">Exception to be registered</param>
        /// <param name="sExtraInfo">Extra information to add in the exception</param>
        private void RegisterErrorInEventLog(Exception ex, string sExtraInfo)
        {
            //Gets the excepion information
            string message = UtilServer.ExtractException(ex) + " " + GetAditionalInformation() + " \r\n " + sExtraInfo;
            // The same message goes both to the trace and to the event log service.
            EntityManagerTracer.TraceError(message);

            ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(message);
        }

        /// <summary>
        /// Gets the aditional information for an error message.
        /// </summary>
        /// <returns>the aditional information message</returns>
        private string GetAditionalInformation()
        {
            string info = string.Empty;
            int idCase;
            long idWorkitem;
            int idTask;
            int idUser;

            // Case, work item, task and user ids come from the operation cache. Any missing or
            // non-numeric value is logged as 0.
            idCase = UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CCID", "0"), 0);
            idWorkitem = UtilCommons.NullToLong(CCacheManager.OperationCache.GetData("CWI", "CWI"), 0);
            idTask = UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CTI", "CTI"), 0);
            idUser = UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CUS", "CUS"), 0);
            string repositoryInformation = string.Empty;

            // Repository details are added only when a repository is configured.
            if (_Repository != null)
            {
                repositoryInformation = "Name: " + _Repository.Parameters.DisplayName;
                repositoryInformation = repositoryInformation + "\r\n URL: " + _Repository.Parameters.Url;
            }

            info = info + "\r\n---------Aditional Information -----------\r\n" +
                string.Format("idCase = {0}", idCase) + "\r\n" +
                string.Format("idWorkitem = {0}", idWorkitem) + "\r\n" +
                string.Format("idTask = {0}", idTask) + "\r\n" +
                string.Format("idUser = {0}", idUser) + "\r\n" +
                string.Format("Repository = {0}", repositoryInformation);

            return info;
        }
        #endregion

        /// <summary>
        /// Gets the Store Folder Id, consulting if is necesary create a folder structure or not.
        /// This folder contains all the files related with the case.
        /// The folderid must be known before call this method.
        /// </summary>
        /// <param name="repositoryParameters">Repository parameters</param>
        /// <param name="idCase">Id of a case.</param>
        /// <param name="idFileUpload">Id de la carga de archivo</param>
        /// <returns>the idFolder where the file will be stored.</returns>
        string GetStoreFolderId(ECMConfigurationParameters repositoryParameters, int idCase, long idFileUpload)
        {
            //By Default this service gets the folder id.
            string storeFolderId = repositoryParameters.FolderId;
            // Outside SharePoint tree mode, the configured folder id is used as is.
            string ECMSharepointStoreOnTreeMode = CSettingsFactory.Settings["ECMSharepointStoreOnTreeMode"];
            bool storeOnTreeMode = !string.IsNullOrEmpty(ECMSharepointStoreOnTreeMode) && ECMSharepointStoreOnTreeMode.ToLower().Equals("true");

            //For sharepoint server store file in tree mode needs to be calculated the folder ID
            if (_Repository.ContentManagerType == ContentManagerType.SHAREPOINT && storeOnTreeMode)
            {
                CMIS10.DiscoveryService.DiscoveryService ds = cf.GetDiscoveryService(_Repository);

                //Get the parent folder path
                string folderPath = string.Empty;
                string strSQLSPD = String.Format("select cmis:path from cmis:folder where Id = '{0}'", EscapeQueryValue(repositoryParameters.FolderId));
                CMIS10.DiscoveryService.cmisExtensionType extension = new CMIS10.DiscoveryService.cmisExtensionType();
                try
                {
                    CMIS10.DiscoveryService.cmisObjectListType cmisSearchResults = ds.query(_Repository.Parameters.ECMExternalId, strSQLSPD, false, false, CMIS10.DiscoveryService.enumIncludeRelationships.none, null, null, "0", extension, null);
                    if (cmisSearchResults != null && cmisSearchResults.objects != null)
                    {
                        // Only the first result counts. The folder id is unique, so at most one
                        // path is expected.
                        foreach (CMIS10.DiscoveryService.cmisObjectType cmisObject in cmisSearchResults.objects)
                        {
                            CMIS10.DiscoveryService.cmisProperty cmisPropId = cu.searchForProperty(cmisObject.properties, "cmis:path");
                            folderPath = (string)cu.getPropertyValue(cmisPropId);
                            // The cmis:path value starts with a slash. The slash is removed so the
                            // joined search path has no double slash.
                            folderPath = folderPath.StartsWith("/") ? folderPath.Substring(1) : folderPath;
                            break;
                        }

                        CMIS10.RepositoryService.cmisRepositoryInfoType repository = GetRepository(repositoryParameters.ECMExternalId);
                        SharepointFacade sp = new SharepointFacade();
                        // Spreads cases over a three-level tree of at most 1000 folders per level.
                        // For idCase 1234567 the path ends in 567/234/1, so the lowest three
                        // digits form the first level.
                        int subFolder1Name = idCase % 1000;
                        int subFolder2Name = (idCase / 1000) % 1000;
                        // The third level comes from the millions part of idCase. When idCase is 0
                        // it comes from the upload id instead, so uploads without a case still
                        // spread out.
                        long subFolder3Name = GetSubFolder3Name(idCase, idFileUpload);
                        string searchPath = string.Format("{0}/{1}/{2}/{3}/{4}", repository.repositoryName, folderPath, subFolder1Name, subFolder2Name, subFolder3Name);

                        //Check if the folder structure exists, first with subfolder1.
                        if (string.IsNullOrEmpty(storeFolderId = this.GetSharepointFolderId(searchPath, ds)))
                        {
                            //Check with level1
                            searchPath = string.Format("{0}/{1}/{2}", repository.repositoryName, folderPath, subFolder1Name);
                            // Level 1 is missing, so every level below it is missing too. All
                            // three are created in parent-first order, because a folder cannot be
                            // made before its parent.
                            if (string.IsNullOrEmpty(storeFolderId = this.GetSharepointFolderId(searchPath, ds)))
                            {
                                //Creates the complete structure in sharepoint if is necesary
                                sp.CreateFolder(_Repository, string.Format("{0}/{1}/{2}", repository.repositoryName, folderPath, subFolder1Name));
                                sp.CreateFolder(_Repository, string.Format("{0}/{1}/{2}/{3}", repository.repositoryName, folderPath, subFolder1Name, subFolder2Name));
                                sp.CreateFolder(_Repository, string.Format("{0}/{1}/{2}/{3}/{4}", repository.repositoryName, folderPath, subFolder1Name, subFolder2Name, subFolder3Name));
                            }
                            else // level1 exists
                            {
                                searchPath = string.Format("{0}/{1}/{2}/{3}", repository.repositoryName, folderPath, subFolder1Name, subFolder2Name);
                                // Level 1 exists, so only level 2 and the third level may still
                                // need creating.
                                if (string.IsNullOrEmpty(storeFolderId = this.GetSharepointFolderId(searchPath, ds)))
                                {
                                    sp.CreateFolder(_Repository, string.Format("{0}/{1}/{2}/{3}", repository.repositoryName, folderPath, subFolder1Name, subFolder2Name));
                                    sp.CreateFolder(_Repository, string.Format("{0}/{1}/{2}/{3}/{4}", repository.repositoryName, folderPath, subFolder1Name, subFolder2Name, subFolder3Name));
                                }
                                else //leve1 and leve2 exist
                                {
                                    sp.CreateFolder(_Repository, string.Format("{0}/{1}/{2}/{3}/{4}", repository.repositoryName, folderPath, subFolder1Name, subFolder2Name, subFolder3Name));
                                }
                            }

                            //Now try to get the folderId again
                            storeFolderId = this.GetSharepointFolderId(string.Format("{0}/{1}/{2}/{3}/{4}", repository.repositoryName, folderPath, subFolder1Name, subFolder2Name, subFolder3Name), ds);
                        }
                    }
                }
                catch (Exception ex)
                {
                    RegisterErrorInEventLog(ex);
                    throw;
                }

                return storeFolderId;
            }

            return storeFolderId;
        }

        /// <summary>
        /// Gets the subFolder3Name
        /// </summary>
        /// <param name="idCase">Id of the case.</param>
        /// <param name="idFileUpload">Id de la carga de archivo</param>
        /// <returns>Returns the subfolder.</returns>
        private static long GetSubFolder3Name(int idCase, long idFileUpload)
        {
            long subFolder3Name;

            // A case id of 0 means there is no case. For idFileUpload 4321 the third level is 321.
            if (idCase == 0)
            {
                subFolder3Name = idFileUpload % 1000;
            }
            else
            {
                // Only ids of a million or more give a non-zero value here. For example, 1234567 /
                // 1000000 = 1, so the third level is 1.
                subFolder3Name = (idCase / 1000000) % 1000;
            }

            return subFolder3Name;
        }

        /// <summary>
        /// Gets the sharepoint folder Id
        /// </summary>
        /// <param name="completeFolderPath">The complete folder path.</param>
        /// <param name="ds">Discovery service.</param>
        /// <returns>Returns the folder Id.</returns>
        private string GetSharepointFolderId(string completeFolderPath, CMIS10.DiscoveryService.DiscoveryService ds)
        {
            string objectId = null;
            try
            {
                CMIS10.DiscoveryService.cmisObjectListType cmisSearchResults;
                CMIS10.DiscoveryService.cmisExtensionType extension = new CMIS10.DiscoveryService.cmisExtensionType();
                string strSQLSP = string.Format("select cmis:objectId from cmis:folder where Fileref = '{0}'", EscapeQueryValue(completeFolderPath));

                //Get the searcfh results
                cmisSearchResults = ds.query(_Repository.Parameters.ECMExternalId, strSQLSP, false, false,
                    CMIS10.DiscoveryService.enumIncludeRelationships.none, null, null, "0", extension, null);

                //If we found a result we have the objectId
                if (cmisSearchResults != null && cmisSearchResults.objects != null)
                {
                    foreach (CMIS10.DiscoveryService.cmisObjectType cmisObject in cmisSearchResults.objects)
                    {
                        CMIS10.DiscoveryService.cmisProperty cmisPropId = cu.searchForProperty(cmisObject.properties, "cmis:objectId");
                        objectId = (string)cu.getPropertyValue(cmisPropId);
                        break;
                    }
                }

                return objectId;
            }
            catch (Exception)
            {
                // Query errors are passed to the caller; in GetStoreFolderId they are logged and
                // passed on by its outer catch.
                throw;
            }
        }

        /// <summary>
        /// Escapes a value to be used inside a quoted string literal of a CMIS query.
        /// </summary>
        /// <param name="value">Value to escape.</param>
        /// <returns>The escaped value.</returns>
        private static string EscapeQueryValue(string value)
        {
            // A null or empty value is returned unchanged, so String.Format writes an empty
            // literal.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // Backslashes are doubled before quotes are escaped. Doing it in the other order would
            // double the backslash just added before a quote. For example, O'Brien becomes
            // O\'Brien and a\b becomes a\\b.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Finds a folder by id in the cache
        /// </summary>
        /// <param name="folderId">Folder id</param>
        /// <returns>Folder info</returns>
        string GetFolderId(string folderId)
        {
            //Check cache first ---------------------------------------------------------------
            object value = CCacheManager.GlobalCache.GetData("ECMFolders", this._cacheCmisKey);
            if (value != null && !string.IsNullOrEmpty(folderId))
            {
                CECMIdValueTO[] list = (CECMIdValueTO[])value;

                foreach (CECMIdValueTO item in list)
                {
                    if (folderId.Equals(item.Id, StringComparison.OrdinalIgnoreCase))
                    {
                        return item.Id;
                    }
                }
            }

            return folderId;
        }
    }
}
