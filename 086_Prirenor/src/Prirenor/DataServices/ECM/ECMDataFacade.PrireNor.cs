/*
 * Reads, writes and deletes ECM configuration records through the persistence manager: metadata
 * per render, repositories with per-environment parameter values, folders with their parameter
 * values, and per-attribute ECM settings. Reading a repository or folder also fills its
 * ParameterValues, and when nothing is stored blank values are built for every environment and
 * parameter pair from DataContext.Environments. For repositories, any pairs missing from stored
 * values are appended too. Repository values named "Password" are decrypted on read and encrypted
 * in CreateRepository. The static ECMAttrib.ASYNC_ECM_ON decides whether attribute settings are
 * read and written as BaseECMAttrib or ECMAttrib, and each attribute method branches on it.
 */
namespace PrireNor.DataServices.ECM
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PrireNor.BusinessEntities.ECM;
    using Prirenor.BusinessEntities.Environments;
    using Environment = Prirenor.BusinessEntities.Environments.Environment;
    using Vision.Persistence;
    using PrireNor.Commons;

    /// <summary>
    /// Creates an ECM data facade
    /// </summary>
    public sealed class ECMDataFacade: BaseDataFacade
    {
        /// <summary>
        /// Internal, so instances come from inside the assembly; the persistence manager and parent
        /// data context are handed to BaseDataFacade, which supplies _persistenceManager and
        /// DataContext.
        /// </summary>
        internal ECMDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext): base(persistenceManager, parentDataContext)
        {
        }
    #region PRIVATE METHODS
   
        /// <summary>
        /// Appends a blank value for each environment and parameter pair that the list lacks, and
        /// returns the same list instance it was given. For example, with environments 1 and 2,
        /// parameters 7 and 8, and stored values only for environment 1, it adds (2,7) and (2,8).
        /// Entries already present are left untouched.
        /// </summary>
        private List<ECMRepositoryParameterValue> AddNewECMParameterValues(List<ECMRepositoryParameterValue> result)
        {   
            // Environments and parameter definitions are loaded again on every call rather than
            // cached.
            var environments = DataContext.Environments.GetAllEnvironments();
            var parameters = this.GetECMRepositoriesParameters();

            foreach(var enviroment in environments)
            {
                foreach(var parameter in parameters)
                {
                    //Validation for NEW Parameter Values  
                    if (!result.Exists(x=> x.IdBAEnvironment == enviroment.Id && x.IdBARepParameter == parameter.Id))
                    {  
                        ECMRepositoryParameterValue newValue = new ECMRepositoryParameterValue();
                        newValue.GuidBAECMRepParameterValue = Guid.NewGuid();
                        // Repository id 0 marks the value as not yet linked; CreateRepository
                        // later stamps the real repository id before saving.
                        newValue.IdBAECMRepository = 0;
                        newValue.IdBARepParameter = parameter.Id;
                        newValue.IdBAEnvironment = enviroment.Id;
                        newValue.DplyBAECMRepParameterValue = 0;
                        newValue.ParameterValue = string.Empty;
                        newValue.RepositoryParameter = parameter;

                        result.Add(newValue);                        
                    }  
                }
            }
            // Callers may ignore this return value, because the list passed in has already been
            // extended.
            return result;
        }

        #endregion

        #region GET METHODS
        /// <summary>
        /// Retrieves a ECM Metadata 
        /// </summary>
        /// <param name="idECMetadata">ECM Metadata Identifier</param>
        /// <returns></returns>
        public ECMMetaData GetECMMetaData(int idECMetadata)
        {
            // Unlike the render and attribute lookup below, a missing id is reported with an
            // exception instead of null.
            ECMMetaData result = _persistenceManager.Load<ECMMetaData>(idECMetadata);
            if (result == null)
            {
                throw new Exception("ECM Metadata Identifier not found.");
            }
            return result;
        }



        /// <summary>
        ///     Retrieves a ECM Metadata by Render and Attribute
        /// </summary>
        /// <param name="idRender">ECM Metadata Identifier</param>
        /// <param name="metadataAttributeIdentifier"></param>
        /// <returns></returns>
        public ECMMetaData GetECMMetaData(int idRender, string metadataAttributeIdentifier)
        {
            // Doubles each single quote so the identifier can sit inside the quoted literal of the
            // filter string; a null identifier stays null.
            string safeIdentifier = metadataAttributeIdentifier == null ? null : metadataAttributeIdentifier.Replace("'", "''");
            List<ECMMetaData> resultList = _persistenceManager.Query<ECMMetaData>(string.Format("MetadataId = '{0}' AND IdRender ={1}", safeIdentifier, idRender));

            // when the attribute doesn't exist we must return null
            if (resultList.Count == 0)
            {
                return null;
            }

            // When several rows match the render and attribute, only the first one returned by the
            // query is used.
            return resultList[0];
        }

        

        /// <summary>
        /// Retrieves the list of metadata asociated with one render (screen)
        /// </summary>
        /// <param name="idRender">Render id</param>
        /// <returns></returns>
        public List<ECMMetaData> GetECMMetaDataListForRender(int idRender)
        {
            List<ECMMetaData> result = _persistenceManager.Query<ECMMetaData>(string.Format("IdRender = {0}", idRender));
            return result;
        }

        /// <summary>
        /// Retrieves a list of ECM Repositories with associated parameters values
        /// </summary>
        public List<ECMRepository> GetECMRepositories(string filter)
        {
            // The filter string goes to the persistence manager unchanged; each returned
            // repository then costs one more query for its values plus one load per value.
            List<ECMRepository> resultList = _persistenceManager.Query<ECMRepository>(filter);
            foreach(ECMRepository item in resultList)
            {
                item.ParameterValues = this.GetECMParameterValues(item);
            }
            return resultList;
        }

        /// <summary>
        /// Retieves a list of ECM Repository parameters
        /// </summary>
        /// <returns></returns>
        public List<ECMRepositoryParameter> GetECMRepositoriesParameters()
        {
            // An empty filter returns every repository parameter definition.
            List<ECMRepositoryParameter> resultList = _persistenceManager.Query<ECMRepositoryParameter>(string.Empty);
            return resultList;
        }

        /// <summary>
        /// Retrieves Parameters' values for a ecm repository
        /// </summary>
        /// <param name="repository">ecm repository</param>
        /// <returns>List of repository parameters values</returns>
        public List<ECMRepositoryParameterValue > GetECMParameterValues(ECMRepository repository)
        {
            List<ECMRepositoryParameterValue > repepositoryParametersValues;

            // Looks up stored values by the repository's Id; a repository not yet saved falls
            // through to the blank defaults below.
            repepositoryParametersValues = _persistenceManager.Query<ECMRepositoryParameterValue >(string.Format("IdBAECMRepository == {0}", repository.Id));
            
            if (repepositoryParametersValues.Count == 0)
            {
                // With nothing stored, every environment gets one blank value for each parameter,
                // so 2 environments and 3 parameters give 6 values.
                repepositoryParametersValues = this.GetDefaultParameterValues();
            }           
            else
            {
                #region EXISTING Parameters Values
                foreach(var item in repepositoryParametersValues)
                {
                    // Attaches the parameter definition so its ParamName can be checked below and
                    // by callers such as GetAsyncEcmParamFromSystemFolder.
                    item.RepositoryParameter = _persistenceManager.Load<ECMRepositoryParameter>(item.IdBARepParameter.HasValue ? (PrirenorId)item.IdBARepParameter.Value : null);
                    
                    //Decryption
                    if (item.RepositoryParameter.ParamName == "Password")
                    {
                        if (item.ParameterValue != null)
                        {   
                            // Only values that Encryption.IsEncrypted reports as encrypted are
                            // decrypted; plain text passes through unchanged, as does a null
                            // value.
                            if (Encryption.IsEncrypted(item.ParameterValue))
                            {
                                item.ParameterValue = Encryption.DecryptString(item.ParameterValue);
                            }
                        }
                    }
                }
 
                // Extends the loaded list in place, so a parameter or environment added after the
                // repository was saved still shows up with an empty value.
                this.AddNewECMParameterValues(repepositoryParametersValues);
                #endregion
            }

            return repepositoryParametersValues;
        }

        /// <summary>
        /// Retrieves Parameters' values for a ecm repository when the repository does not exists
        /// </summary>
        /// <returns>List of blank repository parameters values</returns>
        public List<ECMRepositoryParameterValue> GetDefaultParameterValues()
        {
            #region NEW Parameters Values
            // Builds the rows environment by environment: environments 1 and 2 with parameters a
            // and b give (1,a), (1,b), (2,a), (2,b). No environments or no parameters give an
            // empty list.
            List<ECMRepositoryParameterValue> defaultRepepositoryParametersValues = new List<ECMRepositoryParameterValue>();
            List<ECMRepositoryParameter> parameters = this.GetECMRepositoriesParameters();
            List<int> environments = new List<int>();
            List<Environment> env = DataContext.Environments.GetAllEnvironments();

            foreach (Environment item in env)
            {
                environments.Add(item.Id);
            }
            foreach (int env_id in environments)
            {
                foreach (ECMRepositoryParameter item in parameters)
                {
                    ECMRepositoryParameterValue defaultValue = new ECMRepositoryParameterValue();
                    defaultValue.IdBAECMRepository = 0;
                    defaultValue.IdBARepParameter = item.Id;
                    defaultValue.IdBAEnvironment = env_id;
                    defaultValue.DplyBAECMRepParameterValue = 0;
                    defaultValue.ParameterValue = string.Empty;
                    // Each default gets its own Guid, and its repository id stays 0 until
                    // CreateRepository assigns one.
                    defaultValue.GuidBAECMRepParameterValue = Guid.NewGuid();
                    defaultValue.RepositoryParameter = item;             
                    
                    defaultRepepositoryParametersValues.Add(defaultValue);                    
                }
            }
            #endregion

            return defaultRepepositoryParametersValues;
        }

        /// <summary>
        /// Retrieves the list of ECMFolders regarding the filter
        /// </summary>
        /// <param name="filter">Filter expression</param>
        /// <returns>A list of ECMFolders</returns>
        public List<ECMFolder> GetECMFolder(string filter)
        {
            // Each returned folder gets its ParameterValues filled through
            // GetFolderParameterValues, which means one query per folder.
            List<ECMFolder> result = _persistenceManager.Query<ECMFolder>(filter);
            foreach(ECMFolder item in result)
            {
                item.ParameterValues = GetFolderParameterValues(item);
            }
            return result;
        }

        /// <summary>
        /// Retrieves de affected folder parameter values as a list , after check envioroment
        /// </summary>
        /// <param name="ecmFolder">Folder</param>
        /// <returns>Folder Parameter values</returns>
        public List<ECMFolderParameterValue> GetFolderParameterValues(ECMFolder ecmFolder)
        {
            // Unlike repositories, stored folder values are not topped up with missing environment
            // pairs; the defaults below are used only when the folder has no stored values at all.
            List<ECMFolderParameterValue> folderParameterValues = _persistenceManager.Query<ECMFolderParameterValue>(string.Format("IdBAECMFolder ={0}", ecmFolder.Id));
            
            //We will create a folder default parameters values 
            if (folderParameterValues.Count == 0)
            {
                folderParameterValues = this.GetDefaultECMFolderParameterValues();
            }  

            foreach (ECMFolderParameterValue parameterValues in folderParameterValues)
            {
                // Stamps the folder id on every value, which links freshly built defaults to this
                // folder before they are saved by CreateOrUpdateFolder.
                parameterValues.IdBAECMFolder = ecmFolder.Id;
                // The parameter definition is reloaded for every value, including defaults that
                // already had FolderParameter set.
                parameterValues.FolderParameter = _persistenceManager.Load<ECMFolderParameter>(parameterValues.IdBAFolderParameter.HasValue ? (PrirenorId)parameterValues.IdBAFolderParameter.Value : null);
            }

            return folderParameterValues;
        }

        /// <summary>
        /// Builds one blank value for each environment and folder parameter pair; IdBAECMFolder is
        /// left unset here because GetFolderParameterValues assigns it afterwards.
        /// </summary>
        private List<ECMFolderParameterValue> GetDefaultECMFolderParameterValues()
        {
            #region VERIFY IF Parameter Values already exist

            List<ECMFolderParameterValue> defaultFolderParameterValues = new List<ECMFolderParameterValue>();
                //por parame4tros y por Envioroment
            List<ECMFolderParameter> parameters = _persistenceManager.Query<ECMFolderParameter>(string.Empty);
            // Environments form the outer loop, so the rows come out grouped by environment.
            List<Environment> env = DataContext.Environments.GetAllEnvironments();
            foreach (Environment item in env)
            {
                foreach (ECMFolderParameter parItem in parameters)
                {
                    ECMFolderParameterValue defaultValue = new ECMFolderParameterValue();
                    defaultValue.DplyBAECMFolderParameterValue = 0;
                    defaultValue.FolderParameter = parItem;
                    defaultValue.GuidBAECMFolderParameterValue = Guid.NewGuid();
                    defaultValue.IdBAEnvironment = item.Id;
                    defaultValue.IdBAFolderParameter = parItem.Id;
                    defaultValue.ParameterValue = "";
                    defaultFolderParameterValues.Add(defaultValue);
                }                
            }
            #endregion

            return defaultFolderParameterValues;
        }

        /// <summary>
        /// Retrieves a dictionary containing all Folder Parameters
        /// </summary>
        /// <returns></returns>
        public Dictionary<int,ECMFolderParameter> GetECMFolderParameters()
        {
            Dictionary<int,ECMFolderParameter> result = new Dictionary<int,ECMFolderParameter>();
            List<ECMFolderParameter> queryResult = _persistenceManager.Query<ECMFolderParameter>(string.Empty);
            foreach(ECMFolderParameter item in queryResult)
            {
                // Keyed by parameter Id; a repeated Id would make Add throw ArgumentException.
                result.Add(item.Id,item);
            }
            return result;
        }

        /// <summary>
        /// Retrieves a list of key-value pairs of folder parameters for the given environment
        /// </summary>
        /// <param name="folder">Ecm Folder</param>
        /// <param name="environment">Environment</param>
        /// <returns></returns>
        public Dictionary<string, object> GetFolderParametersValues(ECMFolder folder, Environment environment)
        {
            // All folder parameter definitions are loaded on each call to translate ids into
            // names.
            Dictionary<int, ECMFolderParameter> folderParameterDictionary = this.GetECMFolderParameters();
            Dictionary<string, object> result = new Dictionary<string, object>();
            // Builds the filter by concatenation so only values for this folder and this
            // environment come back.
            string filter = "IdBAECMFolder = " + folder.Id + " AND IdBAEnvironment = " + environment.Id;
            List<ECMFolderParameterValue> queryResult = _persistenceManager.Query<ECMFolderParameterValue>(filter);
            foreach (ECMFolderParameterValue item in queryResult)
            {
                // Maps each value to its parameter's name: a value with IdBAFolderParameter 5,
                // where parameter 5 is named "Path", becomes the entry "Path". A null
                // IdBAFolderParameter fails the cast, an unknown id throws KeyNotFoundException,
                // and two values sharing a name make Add throw ArgumentException.
                result.Add(folderParameterDictionary[(int)item.IdBAFolderParameter].ParamName, item.ParameterValue);
            }
            return result;
        }
        #endregion

        #region CREATE & UPDATE METHODS
        /// <summary>
        /// Persists an ECMRepository
        /// </summary>
        /// <param name="repository"></param>
        public void CreateRepository(ECMRepository repository)
        {   
            // The repository is saved first because the returned int is stamped on each parameter
            // value as its repository id.
            int identity = _persistenceManager.CreateOrUpdate(repository);
            foreach(ECMRepositoryParameterValue parameterValue in repository.ParameterValues)
            {
                //Encryption
                if (parameterValue.RepositoryParameter.ParamName == "Password")
                {
                    // ParamName must equal "Password" exactly; null values are saved as they are.
                    // After this call the in-memory Password values hold the encrypted text, not
                    // what the caller typed.
                    if (parameterValue.ParameterValue != null)
                    {
                        parameterValue.ParameterValue = Encryption.EncryptString(parameterValue.ParameterValue);
                    }
                }
                parameterValue.IdBAECMRepository = identity;
                // Each value is saved on its own, after the repository, using the id obtained
                // above.
                _persistenceManager.CreateOrUpdate(parameterValue);
            }            
        }

        /// <summary>
        /// Same grid as GetDefaultECMFolderParameterValues, but with IdBAECMFolder explicitly 0,
        /// suitable for a folder that does not exist yet.
        /// </summary>
        public List<ECMFolderParameterValue> GetDefaultFolderParameterValues()
        {
            #region Revisar si tiene parametros
            List<ECMFolderParameterValue> defaultFolderParameterValues = new List<ECMFolderParameterValue>();

            List<ECMFolderParameter> parameters = _persistenceManager.Query<ECMFolderParameter>(string.Empty);
            List<Environment> env = DataContext.Environments.GetAllEnvironments();
            List<int> environments = new List<int>();

            foreach (Environment item in env)
            {
                environments.Add(item.Id);
            }

            foreach (int env_id in environments)
            {
                foreach (ECMFolderParameter item in parameters)
                {
                    ECMFolderParameterValue defaultValue = new ECMFolderParameterValue();
                    defaultValue.FolderParameter = item;
                    defaultValue.DplyBAECMFolderParameterValue = 0;
                    defaultValue.GuidBAECMFolderParameterValue = Guid.NewGuid();
                    defaultValue.IdBAECMFolder = 0;
                    defaultValue.IdBAEnvironment = env_id;
                    defaultValue.IdBAFolderParameter = item.Id;
                    defaultValue.ParameterValue = string.Empty;
                    defaultFolderParameterValues.Add(defaultValue);
                }
            }
            #endregion

            return defaultFolderParameterValues;
        }

        public void CreateOrUpdateFolder(ECMFolder relatedFolder)
        {
            // The folder is saved first so its returned id can be written into each parameter
            // value.
            int baEcmFolderId = _persistenceManager.CreateOrUpdate(relatedFolder);
            foreach (ECMFolderParameterValue parameter in relatedFolder.ParameterValues)
            {
                parameter.IdBAECMFolder = baEcmFolderId;
                // The id returned for each value is written back to it, so the caller's objects
                // carry their stored ids after the call.
                parameter.Id = _persistenceManager.CreateOrUpdate(parameter);
            }
        }

        public int CreateOrUpdate(ECMAttrib ecmAttrib)
        {
            // The flag picks the stored type: when set, the ECMAttrib is copied into a
            // BaseECMAttrib by ToBaseECMAttrib and that copy is saved.
            if (ECMAttrib.ASYNC_ECM_ON)
            {
                return _persistenceManager.CreateOrUpdate(this.ToBaseECMAttrib(ecmAttrib));
            }
            else
            {
                return _persistenceManager.CreateOrUpdate(ecmAttrib);
            }
        }

        public int CreateOrUpdate(ECMMetaData ecmMetadata)
        {
            return _persistenceManager.CreateOrUpdate(ecmMetadata);
        }        
        #endregion

        #region REMOVE METHODS
        
        public void RemoveRepository(int idRepository)
        {
            // Deletes only the repository row; its folders and parameter values are handled by
            // CascadeRemoveForECMRepository instead.
            _persistenceManager.Delete<ECMRepository>(string.Format("Id = {0}", idRepository));
        }

        /// <summary>
        /// Remove a ECM Folder and its parameter values given its Identifier
        /// </summary>
        /// <param name="idEcmFolder"></param>
        public void CascadeRemoveForECMFolder(int idEcmFolder)
        {
            // Removes all existing ECMFolderParameterValue for the provided idEcmFolder
            _persistenceManager.Delete<ECMFolderParameterValue>(string.Format("IdBAECMFolder = {0}", idEcmFolder));
            
            // Removes the folder for the provided idEcmFolder
            _persistenceManager.Delete<ECMFolder>(string.Format("Id = {0}", idEcmFolder));
        }

        /// <summary>
        /// Remove repository values and folders using parent repository id
        /// </summary>
        /// <param name="idECMRepository">Repository Identifier</param>
        public void CascadeRemoveForECMRepository(int idECMRepository)
        {
            // Remove all existing Folders for the provided idECMRepository
            List<ECMFolder> ecmFoldersList = _persistenceManager.Query<ECMFolder>(string.Format("IdBAECMRepository = {0}", idECMRepository));
            // Folders go first, each along with its parameter values, then the repository's
            // parameter values, and the repository row last, so children are always deleted before
            // the rows they refer to.
            foreach (ECMFolder ecmFolder in ecmFoldersList)
            {
                this.CascadeRemoveForECMFolder(ecmFolder.Id);
            }

            // Removes all existing ECMRepositoryParameterValue for the provided idECMRepository
            _persistenceManager.Delete<ECMRepositoryParameterValue>(string.Format("IdBAECMRepository = {0}", idECMRepository));
            
            // Removes the repository for the provided idEcmRepository
            _persistenceManager.Delete<ECMRepository>(string.Format("Id = {0}", idECMRepository));
        }

        public void PurgeECMAttribDataForAttributeId(int idAttribute)
        {
            if (ECMAttrib.ASYNC_ECM_ON)
            {
                // Deletes by attribute id from whichever stored type ASYNC_ECM_ON selects at call
                // time.
                _persistenceManager.Delete<BaseECMAttrib>(string.Format("IdAttrib = {0}", idAttribute));
            }
            else
            {
                _persistenceManager.Delete<ECMAttrib>(string.Format("IdAttrib = {0}", idAttribute));
            }
        }
        #endregion

        #region GET ECM ATTRIB INFO
        public ECMAttrib GetECMAttribForAttribute(int idAttribute)
        {
            // Defaults to building a new, unsaved ECMAttrib when none is stored.
            return this.GetECMAttribForAttribute(idAttribute, true);
        }

        /// <summary>
        /// Verify if ECMAttrib associated with the given attributeId exists on the database.
        /// If the attribute doesn't exist then create a new instance of ECMAttrib
        /// </summary>
        /// <param name="idAttribute">Attribute Identifier</param>
        /// <param name="createItWhenNotFound">Create a new ECMAttrib when the attributeId cannot be found</param>
        /// <returns>Loaded ECMAttrib or a new instance of ECMAttrib</returns>
        public ECMAttrib GetECMAttribForAttribute(int idAttribute, bool createItWhenNotFound)
        {
            if (ECMAttrib.ASYNC_ECM_ON)
            {
                // Only the first row matching the attribute is used, wrapped in an ECMAttrib so
                // callers get the same type in either mode.
                List<BaseECMAttrib> ecmAttrib = _persistenceManager.Query<BaseECMAttrib>(string.Format("IdAttrib = {0}", idAttribute));
                if (ecmAttrib.Count > 0)
                {
                    return new ECMAttrib(ecmAttrib[0]);
                }
                else
                {
                    if (createItWhenNotFound)
                    {
                        // The new instance is not persisted here; saving it is up to the caller
                        // through CreateOrUpdate.
                        return new ECMAttrib();
                    }

                    return null;
                }
            }
            else
            {
                List<ECMAttrib> ecmAttrib = _persistenceManager.Query<ECMAttrib>(string.Format("IdAttrib = {0}", idAttribute));
                if (ecmAttrib.Count > 0)
                {
                    return ecmAttrib[0];
                }
                else
                {
                    if (createItWhenNotFound)
                    {
                        return new ECMAttrib();
                    }

                    return null;
                }
            }
        }

        /// <summary>
        /// Purged all ECMAttrib that does not contains any reference to an ECMFolder
        /// </summary>
        public void PurgeECMAttribList()
        {
            if (ECMAttrib.ASYNC_ECM_ON)
            {
                // Removes settings that lack a folder (null or 0) or lack an ECM type (null or
                // empty), whichever stored type the flag selects.
                _persistenceManager.Delete<BaseECMAttrib>("IdECMFolder = null OR IdECMFolder = 0 OR ECMType = null OR ECMType = ''");
            }
            else
            {
                _persistenceManager.Delete<ECMAttrib>("IdECMFolder = null OR IdECMFolder = 0 OR ECMType = null OR ECMType = ''");
            }
        }

        /// <summary>
        /// Retrieves an existing ECMAttrib
        /// </summary>
        /// <param name="idAttribute">attribute identifier</param>
        /// <returns></returns>
        public ECMAttrib GetECMAttributeById(int idAttribute)
        {
            if (ECMAttrib.ASYNC_ECM_ON)
            {
                List<BaseECMAttrib> result = _persistenceManager.Query<BaseECMAttrib>(string.Format("IdAttrib = {0}", idAttribute));
                // Returns null both for a null query result and for no match, and otherwise the
                // first row; it never creates a new instance.
                if (result == null)
                {
                    return null;
                }

                if (result.Count > 0)
                {
                    return new ECMAttrib(result[0]);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                List<ECMAttrib> result = _persistenceManager.Query<ECMAttrib>(string.Format("IdAttrib = {0}", idAttribute));
                if (result == null)
                {
                    return null;
                }

                if (result.Count > 0)
                {
                    return result[0];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Remove all ECMMetadata for a given render (screen)
        /// </summary>
        /// <param name="idRender">Render identifier</param>
        /// <param name="finalMetadataList">list of ECMMetadata that will not be removed</param>
        public void PurgeECMMetadataForRender(int idRender, List<ECMMetaData> finalMetadataList)
        {                        
            // Starts from every stored metadata row for the render and removes from that list the
            // ones to keep, leaving only those to delete.
            List<ECMMetaData> generalEcmMetaDataList = this.GetECMMetaDataListForRender(idRender);

            //Verify which of the stored metadatas was out of scope to remove them. 
            bool foundInCurrentList = true;

            //We need to remove some item from the list, always take the first one. 
            int index = 0;
            // Removing a kept item shifts the next one into the same index, so index only advances
            // when the item stays. With stored ids 1, 2, 3 and 2 kept: 1 stays (index 1), 2 is
            // removed (index still 1, now id 3), 3 stays (index 2), leaving 1 and 3 to delete.
            while ((generalEcmMetaDataList.Count > 0) &&
                    (index < generalEcmMetaDataList.Count))
            {
                ECMMetaData origitemMetaData = generalEcmMetaDataList[index];

                foundInCurrentList = false;
                // Items are matched by Id only, so a caller's list can hold different instances of
                // the stored rows.
                for (int j = 0; j < finalMetadataList.Count; j++)
                {
                    if (finalMetadataList[j].Id == origitemMetaData.Id)
                    {
                        foundInCurrentList = true;
                        break;
                    }
                }

                if (foundInCurrentList == true)
                {
                    generalEcmMetaDataList.Remove(origitemMetaData);
                }
                else
                {
                    index++;
                }
            }

            foreach (ECMMetaData itemMetadata in generalEcmMetaDataList)
            {
                // Each leftover row is deleted by Id, one call per row.
                _persistenceManager.Delete<ECMMetaData>(itemMetadata.Id);
            }
        }

        /// <summary>
        /// Remove with SQL string all ECMMetadata for a given render (screen)
        /// </summary>
        /// <param name="idRender">Render identifier</param>
        public void PurgeECMMetadataForRender(int idRender)
        {
            // performance improvement deleting with SQL String
            _persistenceManager.Delete<ECMMetaData>(string.Format("idRender = {0}", idRender));
        }
        #endregion
        
        #region GET ECMFOLDER INFO
        public ECMFolder GetECMFolderById(int IdFolder)
        {
            List<ECMFolder> queryResult = _persistenceManager.Query<ECMFolder>(string.Format("Id = {0}", IdFolder));
            // A null result and an empty result both yield null.
            if (queryResult == null)
            {
                return null;
            }
            // An id filter matching more than one folder is reported with an exception instead of
            // picking one.
            if (queryResult.Count > 1)
            {
                throw new Exception("Retrieve More than One Folder");
            }
            if (queryResult.Count == 1)
            {
                // The folder comes back with its ParameterValues filled, including blank defaults
                // when none are stored.
                queryResult[0].ParameterValues = this.GetFolderParameterValues(queryResult[0]);                
                return queryResult[0];
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region Poll related Methods
        /// <summary>
        /// Retrieves the identifiers of the attributes that have an ECM folder configured
        /// </summary>
        /// <returns>List of attribute identifiers</returns>
        public List<int> GetAttribsWithECMConfig()
        {
            if (ECMAttrib.ASYNC_ECM_ON)
            {
                List<int> toReturn = new List<int>();
                List<BaseECMAttrib> ecmAttribs = _persistenceManager.Query<BaseECMAttrib>(string.Empty);
                foreach (BaseECMAttrib itemAttrib in ecmAttribs)
                {
                    // Keeps only settings with a positive attribute id and a positive folder id; a
                    // null folder id fails the check. Duplicate attribute ids are not merged.
                    if (itemAttrib.IdAttrib > 0 && itemAttrib.IdECMFolder != null && itemAttrib.IdECMFolder > 0)
                    {
                        toReturn.Add(itemAttrib.IdAttrib);
                    }
                }

                return toReturn;
            }
            else
            {
                List<int> toReturn = new List<int>();
                List<ECMAttrib> ecmAttribs = _persistenceManager.Query<ECMAttrib>(string.Empty);
                foreach (ECMAttrib itemAttrib in ecmAttribs)
                {
                    if (itemAttrib.IdAttrib > 0 && itemAttrib.IdECMFolder != null && itemAttrib.IdECMFolder > 0)
                    {
                        toReturn.Add(itemAttrib.IdAttrib);
                    }
                }

                return toReturn;
            }
        }

        /// <summary>
        /// Verify if a given attributeId is configured for asynchronous ECM
        /// </summary>
        /// <param name="attributeId">Attribute Identifier</param>
        public bool GetIsAsyncParamByAttribute(int attributeId)
        {
            //Here either the ECM or the   related Folder must be loaded          
            ECMAttrib toCheck = this.GetECMAttribForAttribute(attributeId);

            // The attribute's own IsAsync wins when set; otherwise the answer comes from the
            // IsAsync repository parameter of its folder, and with no folder it is false.
            if (toCheck != null)
            {
                if (toCheck.IsAsync != null)
                {
                    return toCheck.IsAsync.Value;
                }
                else
                {
                    if (toCheck.IdECMFolder != null)
                    {
                        // Goes through DataContext.ECM rather than this instance to read the
                        // repository setting for the folder.
                        return DataContext.ECM.GetAsyncEcmParamFromSystemFolder(toCheck.IdECMFolder.Value);                        
                    }
                    else
                    {
                        return false;
                    }
                }
            }      
            else
            {
                return false;
            }      
        }

        public bool GetAsyncEcmParamFromSystemFolder(int idECMFolder)
        {                                 
            // Environments are read through _parentDataContext here, not DataContext as in the
            // other methods.
            Environments.EnvironmentDataFacade envDataFacade = this._parentDataContext.Environments;
            List<Environment> envList = envDataFacade.GetAllEnvironments();
            Environment currentEnv = null;
            // The first environment flagged IsCurrentEnv is used; a null list or no current
            // environment ends in an exception before any folder is read.
            if (envList != null)
            {
                foreach (var env in envList)
                {
                    if (env.IsCurrentEnv)
                    {
                        currentEnv = env;
                        break;
                    }
                }
            }
            else
            {
                throw new Exception("Environments Not Found");
            }

            if (currentEnv == null)
            {
                throw new Exception("Current Environment Not Found");
            }

            // A missing folder gives false rather than an exception.
            ECMFolder ecmFolder = this.GetECMFolderById(idECMFolder);

            if (ecmFolder == null)
            {
                return false;
            }

            // GetECMRepositories also fills ParameterValues, so entries here include blank values
            // added for environments with nothing stored.
            List<ECMRepository> repositories = this.GetECMRepositories("Id = " + ecmFolder.IdBAECMRepository);
            if (repositories != null)
            {
                if (repositories.Count > 0)
                {
                    foreach (var repo in repositories)
                    {
                        foreach (var paramVal in repo.ParameterValues)
                        {
                            // The first IsAsync value for the current environment that is not
                            // empty decides; blank defaults are skipped, and if none decide the
                            // result is false.
                            if (paramVal.RepositoryParameter.ParamName == "IsAsync")
                            {
                                if (paramVal.IdBAEnvironment == currentEnv.Id)
                                {
                                    if (!string.IsNullOrEmpty(paramVal.ParameterValue))
                                    {
                                        // Boolean.Parse accepts only "true" or "false" in any
                                        // case, with surrounding white space; any other text
                                        // throws FormatException.
                                        return Boolean.Parse(paramVal.ParameterValue);
                                    }
                                }                                    
                            }    
                        }
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region Private methods to convert between ECM entities

        /// <summary>
        /// Copies the seven fields that a BaseECMAttrib holds; used when ASYNC_ECM_ON is set before
        /// saving.
        /// </summary>
        private BaseECMAttrib ToBaseECMAttrib(ECMAttrib data)
        {            
            // Any other ECMAttrib property is not carried into the saved copy, and the Id is
            // copied so an existing row is updated rather than duplicated by CreateOrUpdate.
            return new BaseECMAttrib()
            {
                Id = data.Id,
                IdAttrib = data.IdAttrib,
                IdECMFolder = data.IdECMFolder,
                ECMType = data.ECMType,
                ECMTypeDisplayName = data.ECMTypeDisplayName,
                IsAsync = data.IsAsync,
                AsyncRetries = data.AsyncRetries
            };
        }
        #endregion
    }
}
