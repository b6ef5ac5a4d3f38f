/*
 * Entry point for content operations. Each call that touches stored files builds a CECMManager for
 * the content type id, while working copies for in-place editing go through a fresh
 * CContentEditionManager. Connection parameters are resolved from repository metadata for the
 * current business environment and kept in the global cache region "ECM", so later calls for the
 * same content type skip the metadata lookup and password decryption. Operations that finish an
 * edit (create, check-in, cancel, delete) also remove the local working copy, and failures of that
 * cleanup are mostly written to the console rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Cache;
using Prirenor.Interfaces.MetadataManager;
using PrireNor.ContentManager.CMIS;
using PrireNor.ContentManager.ExceptionManagement;
using PrireNor.Defs;
using PrireNor.Commons;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.ECM;
using Prirenor.Metadata.Interfaces;

namespace PrireNor.ContentManager {
	/// <summary>
	/// Registered as a singleton, so this instance and its two injected services are shared by all
	/// callers; per-operation state lives in the managers each method creates.
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
	internal class CContentManagerFacade : IContentManagerFacade {
		#region Fields

		private readonly IMetadataManager _metadataManager;

		private readonly Defs.BAEnvironment.IBusinessEnvironmentService _businessEnvironmentService;

		#endregion Fields

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CContentManagerFacade"/> class.
		/// </summary>
		/// <param name="metadataManager">The metadata manager.</param>
		public CContentManagerFacade(IMetadataManager metadataManager, Defs.BAEnvironment.IBusinessEnvironmentService businessEnvironmentService)
		{
			_metadataManager = metadataManager;
			_businessEnvironmentService = businessEnvironmentService;

		}

		#endregion Constructor

		#region Methods

		/// <summary>
		/// On a cache miss, picks the folder and repository environments whose EnvironmentType text
		/// equals the current environment name. First throws when none matches or when EnvName is
		/// null. Only the first folder and its first content type are used, and asynchronous mode
		/// defaults to false and retries to 3 unless the repository environment sets them.
		/// </summary>
		private ECMConfigurationParameters GetRepositoryFolderByContentType(Guid idContentType)
		{
			ECMConfigurationParameters parameters = null;

			// Check if there is information in cache
			parameters = CCacheManager.GlobalCache.GetData("ECM", idContentType.ToString()) as ECMConfigurationParameters;

			if (parameters == null) {
                bool SDKisAsynchronous = false;
                int SDKRetries = 3;
                Defs.BAEnvironment.BusinessEnvironment businessEnv = _businessEnvironmentService.GetCurrentEnvironment();

				EcmRepository ecmRepository = EcmExtensions.GetEcmRepositoryByIdContentType(_metadataManager, idContentType);

                EcmFolderEnvironments folderEnvironment = ecmRepository.Folders[0].Environments.First(x => businessEnv.EnvName != null && x.EnvironmentType.ToString() == businessEnv.EnvName);
                EcmRepositoryEnvironments repositoryEnvironment = ecmRepository.Environments.First(x => businessEnv.EnvName != null && x.EnvironmentType.ToString() == businessEnv.EnvName);
				
                String objectLocation = ecmRepository.Folders[0].ContentTypes[0].ContentType;
                String displayName = ecmRepository.DisplayName;

                String url = AssignUrl(repositoryEnvironment.Params.Url);
                String username = repositoryEnvironment.Params.Username;
                // The stored password is decrypted only when Encryption reports it as encrypted;
                // otherwise it is used as stored.
                String password = Encryption.IsEncrypted(repositoryEnvironment.Params.Password) ? Encryption.DecryptString(repositoryEnvironment.Params.Password) : repositoryEnvironment.Params.Password;

                String ecmExternalId = repositoryEnvironment.Params.ExternalId;
                String fileFolderExternalId = folderEnvironment.Params.ExternalId;
                if (repositoryEnvironment.Params.IsAsynchronous != null)
                {
                    SDKisAsynchronous = (bool)repositoryEnvironment.Params.IsAsynchronous;
                }

                if (repositoryEnvironment.Params.RetriesAsynchronous != null)
                {
                    SDKRetries = (int)repositoryEnvironment.Params.RetriesAsynchronous;
                }
				parameters = new ECMConfigurationParameters("", displayName, url, username, password, ecmExternalId, fileFolderExternalId, objectLocation, SDKisAsynchronous, SDKRetries, 10000);

				// Saving information in cache
                CCacheManager.GlobalCache.Add("ECM", idContentType.ToString(), parameters);
			}

			return parameters;
		}

        /// <summary>
        /// Removes one trailing slash and recurses while another remains, so any number of trailing
        /// slashes is removed; a URL without one is returned unchanged.
        /// </summary>
        private string AssignUrl(string Url) { 
            string newUrl = Url;
            
            if (Url.EndsWith("/"))
            {
                newUrl = Url.Substring(0, Url.Length - 1);
            }

            if (newUrl.EndsWith("/"))
            {
                newUrl = AssignUrl(newUrl);
            }
            
            return newUrl;
        }

		/// <summary>
		/// Get the ECM content type
		/// </summary>
		/// <param name="idContentType">Content Type Id</param>
		/// <returns>Content type</returns>
		public EcmContentType GetEcmContentType(Guid idContentType) {
			
				return _metadataManager.GetById<EcmContentType>(idContentType);
		}

		/// <summary>
		/// Returns null when the given type has no parent. Otherwise returns the first stored type
		/// with the same content type and parent whose asynchronous flag and retry count also
		/// match, or null if none does.
		/// </summary>
		public EcmContentType GetEcmContentTypeByTypeByParentByContent(EcmContentType ecmContentTypeNew)
		{
			EcmContentType ecmContentType= null;
			if (ecmContentTypeNew.ParentId.HasValue)
				ecmContentType =  _metadataManager.GetEcmContentTypeByTypeByParent(ecmContentTypeNew.ContentType, ecmContentTypeNew.ParentId.Value).FirstOrDefault(x => x.IsAsynchronous == ecmContentTypeNew.IsAsynchronous && x.RetriesAsynchronous == ecmContentTypeNew.RetriesAsynchronous);
			return ecmContentType;
		}

		public void SaveEcmContentType(EcmContentType ecmContentType) {
			_metadataManager.Save(ecmContentType);
		}

        /// <summary>
        /// The content type's own IsAsynchronous wins when set. Otherwise the repository-level
        /// value from the cached parameters is used, which may trigger the metadata lookup and fill
        /// the cache.
        /// </summary>
        public bool GetIsAsyncParamByAttribute(Guid idContentType)
        {
            EcmContentType ecmContentType = _metadataManager.GetById<EcmContentType>(idContentType);
            if (ecmContentType != null)
            {
                if (ecmContentType.IsAsynchronous != null)
                    return (bool)ecmContentType.IsAsynchronous;
            }
            ECMConfigurationParameters parameters = GetRepositoryFolderByContentType(idContentType);
            return parameters.IsAsynchronous;

        }

		/// <summary>
		/// Get the configuration by content type
		/// </summary>
		/// <param name="idContentType">Content Type Id</param>
		/// <returns>Ecm configuration </returns>
		public CECMConfiguration GetRepositoryFolderByIdContentType(Guid idContentType) {
			CECMConfiguration ecmConfiguration = null;
			string boolKey = "CONFIGURED" + idContentType;
			string key = "ECMATTRIB" + idContentType;
            var configured =  CCacheManager.GlobalCache.GetData("ECM", boolKey) as bool?;
			if (configured == null) {
				ecmConfiguration = CECMConfigurationFactory.getECMConfigurationBuilder(this.GetRepositoryFolderByContentType(idContentType));
				CCacheManager.GlobalCache.Add("ECM", key, ecmConfiguration);
				CCacheManager.GlobalCache.Add("ECM", boolKey, true);
			}
			else {
				ecmConfiguration = CCacheManager.GlobalCache.GetData("ECM", key) as CECMConfiguration;
			}
			return ecmConfiguration;
		}
		/// <summary>
		/// Gets the attribute configuration parameters.
		/// </summary>
		/// <param name="idContentType">Type of the id content.</param>
		/// <returns></returns>
		public ECMConfigurationParameters GetAttributeConfigurationParameters(Guid idContentType) { 

			// When the content type sets IsAsynchronous or RetriesAsynchronous, those values are
			// written onto the Parameters object of the configuration before it is returned. Unset
			// values keep the repository-level ones.
			var parameters = this.GetRepositoryFolderByIdContentType(idContentType).Parameters;
			var folderMetadata = _metadataManager.GetById<EcmContentType>(idContentType);
            parameters.IsAsynchronous = folderMetadata.IsAsynchronous != null ? folderMetadata.IsAsynchronous.Value : parameters.IsAsynchronous;
            parameters.Retries = folderMetadata.RetriesAsynchronous != null ? folderMetadata.RetriesAsynchronous.Value : parameters.Retries;
			return parameters;
		}
		

		/// <summary>
		/// Get Configuration 
		/// </summary>
		/// <returns>Ecm configuration </returns>
		public CECMConfiguration GetBasicConfiguration(String Url, String User, String Password, String ECMExternalId) {
			return CECMConfigurationFactory.getECMConfigurationBuilder(
				new ECMConfigurationParameters("", "", Url, User, Password, ECMExternalId, null , null));
		}
		
		/// <summary>
		/// Get the ECM file status
		/// </summary>
		/// <param name="idContentType">Content Type Id</param>
		/// <param name="ecmId">ECM File ID</param>
		/// <returns>File status</returns>
		public CECMStatus.ECMStatus GetFileStatus(Guid idContentType, String ecmId) {

			CECMManager ECMManager = new CECMManager(idContentType);

			return ECMManager.GetFileStatus(ecmId);
		}

		/// <summary>
		/// Get the file atribute values
		/// </summary>
		/// <param name="idContentType">Content Type Id</param>
		/// <param name="ecmFileId">Ecm File ID</param>
		/// <returns>Atribute values</returns>
		public List<CECMMetadataValue> GetObjectMetadataAttributeValues(Guid idContentType, String ecmFileId) {

			CECMManager ECMManager = new CECMManager(idContentType);

			return ECMManager.GetObjectMetadataAttributes(ecmFileId);
		}
		/// <summary>
		/// Get the atributes list of metadata
		/// </summary>
		/// <param name="idContentType">Content Type Id </param>
		/// <returns>The metadata atributes</returns>
		public List<CECMMetadataDefinition> GetMetadataDefinition(Guid idContentType) {

			CECMManager ECMManager = new CECMManager(idContentType);

			return ECMManager.GetFolderMetadataAttributes();
		}

		/// <summary>
		/// Update the metadata for a file
		/// </summary>
		/// <param name="objectId">File ID in the ECM</param>
        /// <param name="idContentType">Content Type Id</param>
		/// <param name="metadata">Metadata for the file</param>
		public void UpdateMetadata(string objectId, Guid idContentType, Dictionary<string, ECMFileUploadMetadata> metadata) 
        {

            CECMManager ecmManager = new CECMManager(idContentType);

            ecmManager.UpdateProperties(objectId, metadata);
		}

        /// <summary>
        /// Creates the file in the repository under the name from FileNameUtility.getEcmFileName,
        /// then deletes the working copy named prireNorFileName from the edition folder.
        /// </summary>
        public string CreateFile(ECMFileContext ecmFileUploadContext, string prireNorFileName, byte[] data, Dictionary<string, ECMFileUploadMetadata> metadata, int idCase, long idFileUpload) 
        {
			string ecmId = null;

			// GetValueOrDefault turns a missing content type id into Guid.Empty rather than
			// failing here.
			CECMManager ecmManager = new CECMManager(ecmFileUploadContext.IdContentType.GetValueOrDefault());

			String finalFileName = FileNameUtility.getEcmFileName(prireNorFileName, ecmFileUploadContext);

			ecmId = ecmManager.CreateFile(finalFileName, data, metadata, idCase, idFileUpload);

                        
                        // A cleanup failure raised as WebDavException is printed and does not stop
                        // the repository id from being returned; other exception types still
                        // propagate.
                        CContentEditionManager webdavManager = new CContentEditionManager();
                        try {
                        	webdavManager.deleteFile(prireNorFileName, ecmFileUploadContext);
                        } catch (WebDavException ecmException) {
                        	System.Console.WriteLine(ecmException.Message);
                        }

			return ecmId;
		}

	
		
		

		/// <summary>
		/// Get a specific file
		/// </summary>
		/// <param name="idContentType">Content Type Id</param>
		/// <param name="ecmId">File ID in the ECM</param>
		/// <returns>File content</returns>
		public byte[] GetFileContent(Guid idContentType, string ecmId) {
			CECMManager ecmManager = new CECMManager(idContentType);
			return ecmManager.GetFileContent(ecmId);
		}

		/// <summary>
		/// Marks a file as checkout
		/// </summary>
		/// <param name="ecmId">File ID in the ECM</param>
        /// <param name="idContentType">Content Type Id</param>
		public string CheckoutFile(Guid idContentType, string ecmId) 
        {
			CECMManager ecmManager = new CECMManager(idContentType);
			return ecmManager.CheckOutFile(ecmId);
		}

        /// <summary>
        /// Checks the content in first and removes the working copy only afterwards, so a failed
        /// check-in leaves the local copy in place.
        /// </summary>
        public string CheckinFile(Guid idContentType, string ecmFileId, string fileName, ECMFileContext webdavDirectoryInfo, byte[] content)
        {
            string ecmId = null;
            CECMManager ecmManager = new CECMManager(idContentType);

            ecmId = ecmManager.CheckInFile(ecmFileId, content);

            CContentEditionManager webdavManager = new CContentEditionManager();

            try
            {
                webdavManager.deleteFile(fileName, webdavDirectoryInfo);
            }
            catch (WebDavException ecmException) {
                Console.WriteLine(ecmException.Message);
            }

            return ecmId;
        }

        /// <summary>
        /// The working copy is deleted only after the repository delete succeeds. Any exception
        /// from either step is printed and swallowed, so callers get no signal of failure.
        /// </summary>
        public void DeleteFile(string ecmId, string fileName, ECMFileContext webdavInfo) {
            try{
                CECMManager ecmManager = new CECMManager(webdavInfo.IdContentType.GetValueOrDefault());
                ecmManager.DeleteFile(ecmId);
                
                CContentEditionManager webdavManager = new CContentEditionManager();
                webdavManager.deleteFile(fileName, webdavInfo);
            }catch (Exception ex){
                Console.WriteLine(ex.Message);            
            }
        }

		/// <summary>
		/// Repository-only delete; errors are printed and swallowed as in the overload above.
		/// </summary>
		public void DeleteFile(string ecmId, Guid idContentType) {
			try {
				CECMManager ecmManager = new CECMManager(idContentType);
				ecmManager.DeleteFile(ecmId);
			}
			catch (Exception ex) {
				Console.WriteLine(ex.Message);
			}
		}

        /// <summary>
        /// The order is the reverse of CheckinFile: the working copy is removed first, so it is
        /// gone even when CancelCheckout in the repository then throws.
        /// </summary>
        public string CancelCheckOut(Guid idContentType, string ecmFileId, string fileName, ECMFileContext webdavDirectoryInfo)
        {
            CContentEditionManager webdavManager = new CContentEditionManager();
            try {
                webdavManager.deleteFile(fileName, webdavDirectoryInfo);
            } catch (WebDavException ecmException) {
                Console.WriteLine(ecmException.Message);
            }

            CECMManager ecmManager = new CECMManager(idContentType);
            return ecmManager.CancelCheckout(ecmFileId);
        }

        /// <summary>
        /// Any exception from the repository check is reported as false, so an unreachable
        /// repository cannot be told apart from a missing file.
        /// </summary>
        public bool ExistFileInECM(Guid idContentType, string fileName)
        {
            CECMManager ecmManager = new CECMManager(idContentType);
            bool exist = false;
            try
            {
                exist = ecmManager.ExistFileinECM(fileName);
            }
            catch (Exception)
            {

                exist = false;
            }
            return exist;
        }

        /// <summary>
        /// Reads the working copy back through getEditedFile, which creates the directory if absent
        /// and fails with WebDavException when the file does not exist.
        /// </summary>
        public byte[] GetFileContentFromWebdav(String fileName, ECMFileContext webDavDirectoryInfo) {
            CContentEditionManager webdavManager = new CContentEditionManager();
            return webdavManager.getEditedFile(fileName, webDavDirectoryInfo);
        }

        /// <summary>
        /// Returns the published WebDAV URL of the saved working copy, as built by saveFileForEdit.
        /// </summary>
        public string SaveFileForEdit(String fileName, byte[] content, ECMFileContext directoryInfo) {
            CContentEditionManager webdavManager = new CContentEditionManager();
            return webdavManager.saveFileForEdit(fileName, content, directoryInfo);
        }

        public List<BAECMMetadata> GetEcmMetadataByIdRender(int idRender)
        {
            return new List<BAECMMetadata>();
        }

        /// <summary>
        /// Returns true only when both the WebDavUrl and WebDavFolder settings are present and
        /// non-empty. Unlike getWebDavConfiguration, it does not raise WebDavException when
        /// settings are missing.
        /// </summary>
        public Boolean isWebDavEnabled()
        {
            CContentEditionManager webdavManager = new CContentEditionManager();
            return webdavManager.GetActualWebDavConfiguration() != null ? true : false;
        }

		#endregion Methods
	}
}
