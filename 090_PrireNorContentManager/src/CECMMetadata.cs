/*
 * Builds a CMIS service proxy from a URL, a user, a password and optionally an ECM external id,
 * and exposes lookups of repositories, document types, updatable property definitions and folder
 * contents as simple id and value arrays. The constructor decrypts an encrypted password, asks the
 * content manager facade for a basic configuration and, if that call throws, builds one itself
 * with header security and fixed service names; the proxy is then created once from whichever
 * configuration results. Every lookup except GetRepositories requires ECMExternalId to be set, and
 * GetFolder also writes its result to the global cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs;
using PrireNor.ContentManager.CMIS;
using PrireNor.ContentManager.ExceptionManagement;
using PrireNor.ContentManager.CMIS.CMIS10.NavigationService;
using PrireNor.ContentManager.CMIS.CMIS10.DiscoveryService;
using PrireNor.ContentManager.CMIS.CMIS10.RepositoryService;
using System.Web.Services.Protocols;
using PrireNor.Cache;
using Prirenor.Metadata.ECM;

namespace PrireNor.ContentManager
{
    public class CECMMetadata
    {
        private ICMISServices proxy;
        private CCMISUtil cu;
        private CCMISServiceFactory cf;
        private string _Url;
        private string _User;
        private string _Password;
        /// <summary>
        /// Required by every lookup except GetRepositories; the three-argument constructor leaves
        /// it null, so it must be set through ECMExternalId before those lookups.
        /// </summary>
        private string _ECMExternalId;
        private CECMConfiguration _Repository;
        /// <summary>
        /// A fixed key shared by every instance, so all of them write the same ECMFolders cache
        /// entry.
        /// </summary>
        private string _cacheCmisKey = "cmisKey";

        public CECMMetadata(string Url, string User, string Password, string ECMExternalId)
        {
            this.cu = new CCMISUtil();
            this.cf = new CCMISServiceFactory();

            //Desencripto el password para poder autenticarme
            if (PrireNor.Commons.Encryption.IsEncrypted(Password))
            {
                Password = PrireNor.Commons.Encryption.DecryptString(Password);
            }

            this._Url = Url;
            this._User = User;
            this._Password = Password;
            this._ECMExternalId = ECMExternalId;

            #region Get repository

            // Any exception from the facade is swallowed and replaced by a locally built
            // configuration, so construction does not fail when the configuration service cannot
            // be reached.
            try
            {
                //Create Repository Object
                _Repository = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service.GetBasicConfiguration(this._Url, this._User, this._Password, this._ECMExternalId);
            }
            catch
            {
                //Instead of getting the repository from the webservice, using hardcoded values

                _Repository = new CECMConfiguration();
                _Repository.SecurityType = SecurityType.HEADER;
                _Repository.Parameters = new ECMConfigurationParameters("", "", this._Url, this._User, this._Password, this._ECMExternalId, null, null);
                _Repository.ServicesAddress = new CMISServicesAddress("ObjectService", "RepositoryService", "VersioningService", "NavigationService", "DiscoveryService");

            }
            #endregion

            //Create Proxy Object
            proxy = CCMISFactory.GetCMISService(_Repository);
        }

        /// <summary>
        /// Same steps as the four-argument constructor but with no external id, so the facade call
        /// and the fallback configuration both get a null external id.
        /// </summary>
        public CECMMetadata(string Url, string User, string Password)
        {
            this.cu = new CCMISUtil();
            this.cf = new CCMISServiceFactory();

            //Desencripto el password para poder autenticarme
            if (PrireNor.Commons.Encryption.IsEncrypted(Password))
            {
                Password = PrireNor.Commons.Encryption.DecryptString(Password);
            }

            this._Url = Url;
            this._User = User;
            this._Password = Password;

            #region Get repository

            try
            {
                //Create Repository Object
                _Repository = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service.GetBasicConfiguration(this._Url, this._User, this._Password, null);
            }
            catch
            {
                /*Instead of getting the repository from the webservice, using hardcoded values*/

                _Repository = new CECMConfiguration();
                _Repository.SecurityType = SecurityType.HEADER;
                _Repository.Parameters = new ECMConfigurationParameters("", "", this._Url, this._User, this._Password, this._ECMExternalId, null, null);
                _Repository.ServicesAddress = new CMISServicesAddress("ObjectService", "RepositoryService", "VersioningService", "NavigationService", "DiscoveryService");

            }
            #endregion

            //Create Proxy Object
            proxy = CCMISFactory.GetCMISService(_Repository);
        }

        /// <summary>
        /// Setting this after construction enables the lookups, but the proxy was already built
        /// from the configuration made without it.
        /// </summary>
        public string ECMExternalId
        {
            get
            {
                return _ECMExternalId;
            }
            set
            {
                _ECMExternalId = value;
            }
        }

        /// <summary>
        /// Converts each repository entry into an id and name pair; a null or empty answer gives an
        /// empty array.
        /// </summary>
        public CECMIdValueTO[] GetRepositories()
        {
            CECMIdValueTO[] result;
            //Arma el arreglo del tipo necesario
            int i = 0;

            cmisRepositoryEntryType[] types = proxy.GetRepositories();

            if (types == null)
            {
                result = new CECMIdValueTO[0];
                return result;
            }
            else if (types.Length == 0)
            {
                result = new CECMIdValueTO[0];
                return result;
            }

            result = new CECMIdValueTO[types.Length];

            foreach (cmisRepositoryEntryType typesItem in types)
            {
                result[i] = new CECMIdValueTO(typesItem.repositoryId, typesItem.repositoryName);
                i++;
            }

            return result;

        }

        /// <returns>cmis:documet => System Document cmis base</returns>
        public CECMIdValueTO[] GetECMTypesDocument(string Type)
        {
            // Fails with a bare Exception when no external id has been set.
            if (_ECMExternalId == null)
                throw new Exception();
            //se arma manualmente el cmis:document porque ecm no lo devuelve como tipo base cuando lo descubre
            CECMIdValueTO[] result;
            int i = 0;

            List<cmisTypeDefinitionType> types = proxy.GetECMTypesDocument(Type);//cmis:folder

            if (types != null)
            {
                // One extra slot is reserved so cmis:document is always added last: with three
                // types returned, positions 0 to 2 hold them and position 3 the base document
                // type; with a null list the array holds only cmis:document.
                result = new CECMIdValueTO[types.Count + 1];
                foreach (cmisTypeDefinitionType typesItem in types)
                {
                    result[i] = new CECMIdValueTO(typesItem.id, typesItem.displayName);
                    i++;
                }
            }
            else
            {
                result = new CECMIdValueTO[1];
            }

            // i equals the number of types copied, which is the index of the reserved last slot.
            result[i] = new CECMIdValueTO("cmis:document", "Document");


            return result;

        }

        /// <returns>queryname,queryname,type[metadate string] [complex type]</returns>
        public CECMIdNameTypeTO[] GetUpdatableProperties(string Type)
        {
            // Works in two passes over the definitions: the first counts the supported kinds so
            // the array can be sized exactly, the second fills it.
            int numberOfValidTypes = 0;

            if (_ECMExternalId == null)
                throw new Exception();
            CECMIdNameTypeTO[] result = null;

            //Arma el arreglo del tipo necesario
            int i = 0;

            List<cmisPropertyDefinitionType> types = proxy.GetUpdatableProperties(Type);//cmis:folder

            if (types == null)
            {
                result = new CECMIdNameTypeTO[0];
                return result;
            }

            // Only string, datetime, integer, decimal and boolean definitions are counted.
            foreach (cmisPropertyDefinitionType typesItem in types)
            {
                switch (typesItem.propertyType)
                {
                    case enumPropertyType.@string:
                        numberOfValidTypes++;
                        break;
                    case enumPropertyType.datetime:
                        numberOfValidTypes++;
                        break;
                    case enumPropertyType.integer:
                        numberOfValidTypes++;
                        break;
                    case enumPropertyType.@decimal:
                        numberOfValidTypes++;
                        break;
                    case enumPropertyType.boolean:
                        numberOfValidTypes++;
                        break;
                }
            }
            if (numberOfValidTypes == 0)
            {
                result = new CECMIdNameTypeTO[0];
                return result;
            }

            result = new CECMIdNameTypeTO[numberOfValidTypes];


            foreach (cmisPropertyDefinitionType typesItem in types)
            {
                // The initial value is only a placeholder; each supported kind overwrites it
                // below.
                Defs.CECMMetadataType.ECMMetadataType type = Defs.CECMMetadataType.ECMMetadataType.INTEGER;
                bool isSupported = true;
                switch (typesItem.propertyType)
                {
                    case enumPropertyType.@string:
                        type = Defs.CECMMetadataType.ECMMetadataType.STRING;
                        break;
                    case enumPropertyType.datetime:
                        type = Defs.CECMMetadataType.ECMMetadataType.DATETIME;
                        break;
                    case enumPropertyType.integer:
                        type = Defs.CECMMetadataType.ECMMetadataType.INTEGER;
                        break;
                    case enumPropertyType.@decimal:
                        type = Defs.CECMMetadataType.ECMMetadataType.DECIMAL;
                        break;
                    case enumPropertyType.boolean:
                        type = Defs.CECMMetadataType.ECMMetadataType.BOOL;
                        break;
                    // An unsupported kind is skipped when optional but aborts the whole lookup
                    // when required: for string, an optional unsupported kind, then integer, the
                    // count is 2 and the result holds the string and integer entries.
                    default:
                        if (typesItem.required)
                        {
                            throw new RequiredECMDataTypeNotSupportedException(BaseApplicationException.ENumberError.ecmFileOperationError, "ECM Data Type Not Supported");
                        }
                        isSupported = false;
                        break;
                }
                if (isSupported && (type == CECMMetadataType.ECMMetadataType.STRING ||
                    type == CECMMetadataType.ECMMetadataType.INTEGER ||
                    type == CECMMetadataType.ECMMetadataType.DATETIME ||
                    type == CECMMetadataType.ECMMetadataType.DECIMAL ||
                    type == CECMMetadataType.ECMMetadataType.BOOL))
                {
                    result[i] = new CECMIdNameTypeTO(typesItem.id, typesItem.displayName, type);
                    i++;
                    // Returns as soon as the array is full, so definitions after the last
                    // supported one, including required unsupported ones, are not examined.
                    if (i == numberOfValidTypes)
                    {
                        return result;
                    }
                }
            }
            return result;

        }

        /// <summary>
        /// Retrieves all the folders and documents found under the given folder
        /// </summary>
        /// <param name="FolderId">Folder from which to retrieve its contents</param>
        public CECMIdValueTO[] GetFolder(string FolderId)
        {
            if (_ECMExternalId == null)
                throw new Exception();

            //Arma el arreglo del tipo necesario
            CECMIdValueTO[] result;
            int i = 0;

            List<cmisObjectInFolderType> properties = proxy.GetFolder(FolderId);

            if (properties == null)
            {
                result = new CECMIdValueTO[0];
                return result;
            }
            if (properties.Count == 0)
            {
                result = new CECMIdValueTO[0];
                return result;
            }

            result = new CECMIdValueTO[properties.Count];

            // Each child's name and id are read from its cmis:name and cmis:objectId properties,
            // in the order the service lists them.
            foreach (cmisObjectInFolderType typesItem in properties)
            {
                string nameItem = cu.GetPropertyValue(typesItem.@object.properties, "cmis:name");
                string idItem = cu.GetPropertyValue(typesItem.@object.properties, "cmis:objectId");
                result[i] = new CECMIdValueTO(idItem, nameItem);
                i++;
            }

            // The cache key does not include FolderId, so listings of different folders are stored
            // under the same ECMFolders key.
            if (result != null && result.Length != 0)
            {
                CCacheManager.GlobalCache.Add("ECMFolders", _cacheCmisKey, result);
            }
            else
            {
                ((CCacheManagerBase)CCacheManager.GlobalCache).Remove("ECMFolders", _cacheCmisKey);
            }

            return result;
        }
    }
}
