/*
 * Wraps one ECM repository configuration and a CMIS service proxy to read type and object metadata
 * and to create, download, update, check out, check in, cancel check-out, delete, look up and get
 * the status of documents. A manager is built either from a content type id, whose configuration
 * is resolved through the service locator, or from a configuration passed in. The CMIS service is
 * created on first use and then reused by every later call on that instance. Most operations
 * follow one pattern: call the service, turn SoapException and FormatException into
 * RefusedOperationException and WebException into ECMConfigurationException, then map the raw CMIS
 * results into the application's metadata types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs;
using PrireNor.ContentManager.CMIS;
using System.Net;
using System.Web.Services.Protocols;
using PrireNor.ContentManager.CMIS.CMIS10.ObjectService;
using PrireNor.ContentManager.CMIS.CMIS10.RepositoryService;
using PrireNor.Cache;
using Prirenor.Metadata.ECM;
using PrireNor.ContentManager.ExceptionManagement;

namespace PrireNor.ContentManager
{
    /// <summary>
    /// Holds no state beyond its configuration and the lazily built service, so one instance can
    /// run any sequence of operations against the same repository.
    /// </summary>
    internal class CECMManager
    {
        #region Fields

        /// <summary>
        /// Set once by a constructor and never replaced; its DocumentTypeId, FolderId and User
        /// drive the type lookups, the file search and the check-out owner test, and it is attached
        /// to every exception thrown here.
        /// </summary>
        private CECMConfiguration _ConnectionInfo;
        /// <summary>
        /// Stays null until the first remote call; GetCmisService then fills it and every later
        /// call on this instance reuses it.
        /// </summary>
        private ICMISServices _Service;

        #endregion Fields

        /// <summary>
        /// Only the configuration is resolved here; the service is not built yet, so connection
        /// problems surface at the first operation rather than at construction.
        /// </summary>
        public CECMManager(Guid idContentType)
        {
            CECMConfiguration ConnectionInfo = GetConfiguration(idContentType);
            this._ConnectionInfo = ConnectionInfo;
        }

        /// <summary>
        /// Stores the given configuration without checking it; operations later read its Parameters
        /// directly.
        /// </summary>
        public CECMManager(CECMConfiguration ConnectionInfo)
        {
            this._ConnectionInfo = ConnectionInfo;
        }

        /// <summary>
        /// Reads the updatable property definitions of the configured document type and converts
        /// each into a CECMMetadataDefinition, keeping the order the service returns.
        /// </summary>
        public List<CECMMetadataDefinition> GetFolderMetadataAttributes()
        {
            // The document type id, not a folder id, selects which definitions are read.
            string typeId = _ConnectionInfo.Parameters.DocumentTypeId;

            //the connection to retrieve the metadata from
            //the defined folder
            List<CECMMetadataDefinition> result = new List<CECMMetadataDefinition>();

            List<cmisPropertyDefinitionType> metadataList = null;

            // Protocol and parse failures become RefusedOperationException tagged with the name of
            // the failed call, while transport failures become ECMConfigurationException, so
            // callers can tell a refused request from an unreachable repository.
            try
            {
                // Getting the metadata using the defined connection to the defined folder
                metadataList = this.GetCmisService().GetUpdatableProperties(typeId);
            }
            catch (SoapException nsoapex)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableGetMetadataFolder", this._ConnectionInfo, null, "GetUpdatableProperties");
            }
            catch (FormatException nxmles)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableGetMetadataFolder", this._ConnectionInfo, null, "GetUpdatableProperties");
            }
            catch (WebException nwe)
            {
                throw new ECMConfigurationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableConnectECM", this._ConnectionInfo);
            }

            //get the metadata definition list
            foreach (cmisPropertyDefinitionType md in metadataList)
            {

                // One definition is produced per CMIS definition, so an empty list from the
                // service gives an empty result.
                CECMMetadataDefinition definition = CECMAssembler.GetMetadataDefinition(md);

                result.Add(definition);
            }

            //return the complete metadata list
            return result;
        }

        /// <summary>
        /// Builds the full metadata view of one object: first each updatable property the object
        /// carries, with its value, then each type-level definition the object lacks, with a null
        /// value, and finally the alfcmis:nodeRef entry is dropped.
        /// </summary>
        public List<CECMMetadataValue> GetObjectMetadataAttributes(string ecmId)
        {
            List<cmisPropertyDefinitionType> cmisRepositoryMetadataList = null;
            List<cmisProperty> objectProperties = null;
            List<CECMMetadataValue> attributes = new List<CECMMetadataValue>();
            CCMISUtil cmisUtil = new CCMISUtil();

            try
            {
                // Getting the metadata using the defined connection to the defined folder
                objectProperties = this.GetCmisService().GetObjectUpdatableProperties(ecmId);
                // Both reads share one set of catch blocks, so a failure in either is reported
                // with GetObjectUpdatableProperties as the failing call.
                cmisRepositoryMetadataList = this.GetCmisService().GetUpdatableProperties(_ConnectionInfo.Parameters.DocumentTypeId);

            }
            catch (SoapException nsoapex)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableGetFileMetadata", this._ConnectionInfo, ecmId, "GetObjectUpdatableProperties");
            }
            catch (FormatException nxmles)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableGetFileMetadata", this._ConnectionInfo, ecmId, "GetObjectUpdatableProperties");
            }
            catch (WebException nwe)
            {
                throw new ECMConfigurationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableConnectECM", this._ConnectionInfo);
            }

            foreach (cmisProperty property in objectProperties)
            {
                // The definition is built from the object property itself, then passed by ref to
                // UpdateObjectParameters together with the property id and the type definitions,
                // so it may be completed or replaced from those definitions before its value is
                // attached.
                CECMMetadataDefinition r = CECMAssembler.GetMetadataDefinition(property);

                CECMAssembler.UpdateObjectParameters(ref r, property.propertyDefinitionId, cmisRepositoryMetadataList);

                CECMMetadataValue met = new CECMMetadataValue(r, cmisUtil.getPropertyValue(property));
                attributes.Add(met);
            }

            foreach (cmisPropertyDefinitionType property in cmisRepositoryMetadataList)//agregar los metadatos cmis basicos
            {
                // Entries are matched by metadata id: if the object carries cmis:name and the type
                // also defines a field the object has no value for, cmis:name is left alone and
                // only that field is appended with a null value.
                bool exist = false;
                CECMMetadataDefinition definition = CECMAssembler.GetMetadataDefinition(property);// Create object to metadata
                CECMMetadataValue met = new CECMMetadataValue(definition, null);
                foreach (CECMMetadataValue att in attributes)
                {
                    if (att.getDefinition().getMetadataId() == definition.getMetadataId())
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    attributes.Add(met);
                }
            }

            // If no entry has this id, FirstOrDefault returns null and Remove finds nothing, so
            // the list is returned unchanged.
            CECMMetadataValue objectIdMetadata = attributes.FirstOrDefault(x => x.getDefinition().getMetadataId() == "alfcmis:nodeRef");
            attributes.Remove(objectIdMetadata);

            return attributes;
        }

        /// <summary>
        /// Resolved through the global service locator facade on each call; the result is not kept
        /// by this method.
        /// </summary>
        public CECMConfiguration GetConfiguration(Guid idContentType)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IContentManagerFacade>.Service.GetRepositoryFolderByIdContentType(idContentType);
        }

        /// <summary>
        /// Creates a document: reads the type's updatable definitions, applies the caller's values
        /// to them, wraps them with the file name and document type into one property set and sends
        /// that with the bytes, returning the id string the service gives back.
        /// </summary>
        public string CreateFile(string fileName,
                                byte[] data,
                                Dictionary<string, ECMFileUploadMetadata> metadata,
                                int idCase, long idFileUpload)
        {
            Dictionary<string, object> metadataDictionary = new Dictionary<string, object>();
            CCMISUtil cmisUtil = new CCMISUtil();

            List<cmisPropertyDefinitionType> cmisRepositoryMetadataList = null;

            try
            {
                // The ConnectionInfo property returns the same object as _ConnectionInfo.
                cmisRepositoryMetadataList = this.GetCmisService().GetUpdatableProperties(ConnectionInfo.Parameters.DocumentTypeId);
            }
            catch (SoapException nsoapex)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableCreateECMFile", this._ConnectionInfo, null, "GetUpdatableProperties");
            }
            catch (FormatException nxmles)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableCreateECMFile", this._ConnectionInfo, null, "GetUpdatableProperties");
            }
            catch (WebException nwe)
            {
                throw new ECMConfigurationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableConnectECM", this._ConnectionInfo);
            }

            //Add properties name and valueto modify properties dictionary
            if (metadata != null && cmisRepositoryMetadataList != null)
            {
                // Flattens the caller's metadata into name to value pairs using each entry's
                // getValue; when either the metadata or the definitions are null the dictionary
                // stays empty and ModifyProperty receives no values.
                foreach (KeyValuePair<string, ECMFileUploadMetadata> entry in metadata)
                {
                    string dataEntry = entry.Key;
                    object dataValue = entry.Value.getValue();
                    metadataDictionary.Add(dataEntry, dataValue);
                }
            }

            if (metadataDictionary == null)
                return null;

            //Mofify CMIS properties with the modify dictionary
            List<cmisProperty> modProperties = cmisUtil.ModifyProperty(cmisRepositoryMetadataList, metadataDictionary);

            //Build the cmis property type to be modified
            cmisPropertiesType moficiedProperties = cmisUtil.BuildFilePropertyType(fileName, ConnectionInfo.Parameters.DocumentTypeId, modProperties);

            string result = null;
            try
            {
                // idCase and idFileUpload are handed to the service unchanged; errors here are
                // reported under CreateFileECM, distinct from the definition read above.
                result = this.GetCmisService().CreateDocument(fileName, data, moficiedProperties, idCase, idFileUpload);
            }
            catch (SoapException nsoapex)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "CreateFileECM", this._ConnectionInfo, null, "CreateDocument");
            }
            catch (FormatException nxmles)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "CreateFileECM", this._ConnectionInfo, null, "CreateDocument");
            }
            catch (WebException nwe)
            {
                throw new ECMConfigurationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableConnectECM", this._ConnectionInfo);
            }

            return result;
        }

        /// <summary>
        /// Downloads the whole document content in one call and returns it as a single in-memory
        /// array.
        /// </summary>
        public byte[] GetFileContent(string ecmId)
        {
            byte[] result = null;
            try
            {
                result = this.GetCmisService().DownloadFile(ecmId);
            }
            catch (SoapException nsoapex)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableGetFileContentECM", this._ConnectionInfo, ecmId, "DownloadFile");
            }
            catch (FormatException nxmles)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableGetFileContentECM", this._ConnectionInfo, ecmId, "DownloadFile");
            }
            catch (WebException nwe)
            {
                throw new ECMConfigurationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableConnectECM", this._ConnectionInfo);
            }

            return result;
        }

        /// <summary>
        /// Updates the properties.
        /// </summary>
        /// <param name="objectId">The cmis object id.</param>
        /// <param name="metadata">The metadata values to set.</param>
        public void UpdateProperties(string objectId, Dictionary<string, ECMFileUploadMetadata> metadata)
        {
            // Values are applied to both the object's current properties and the type's
            // definitions, and the two resulting lists are merged into one update.
            Dictionary<string, object> metadataDictionary = new Dictionary<string, object>();
            CCMISUtil cmisUtil = new CCMISUtil();

            List<cmisProperty> objectProperties = null;
            List<cmisPropertyDefinitionType> cmisRepositoryMetadataList = null;

            try
            {
                // Both reads share one set of catch blocks, so a failure in either reports
                // GetObjectUpdatableProperties as the failing call.
                objectProperties = this.GetCmisService().GetObjectUpdatableProperties(objectId);
                cmisRepositoryMetadataList = this.GetCmisService().GetUpdatableProperties(_ConnectionInfo.Parameters.DocumentTypeId);
            }
            catch (SoapException nsoapex)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableUpdateFileMetadata", this._ConnectionInfo, objectId, "GetObjectUpdatableProperties");
            }
            catch (FormatException nxmles)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableUpdateFileMetadata", this._ConnectionInfo, objectId, "GetObjectUpdatableProperties");
            }
            catch (WebException nwe)
            {
                throw new ECMConfigurationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableConnectECM", this._ConnectionInfo);
            }

            //Add properties name and valueto modify properties dictionary
            if (metadata != null & objectProperties != null)
            {
                foreach (KeyValuePair<string, ECMFileUploadMetadata> entry in metadata)
                {
                    string dataEntry = entry.Key;
                    object dataValue = entry.Value.getValue();
                    metadataDictionary.Add(dataEntry, dataValue);
                }
            }

            // With no values to apply the method returns before any write, so the service sees
            // only the two reads above.
            if (metadataDictionary == null)
                return;
            else if (metadataDictionary.Count < 1)
            {
                return;
            }

            //Mofify cmis properties with the modify dictionary
            List<cmisProperty> modObjecteProperties = cmisUtil.ModifyProperty(objectProperties, metadataDictionary);
            // The type definitions give every updatable field of the type; the object list can add
            // properties the type list lacks.
            List<cmisProperty> modRepositoryProperties = cmisUtil.ModifyProperty(cmisRepositoryMetadataList, metadataDictionary);

            // Merge by propertyDefinitionId with the type-based list winning: if both lists hold
            // cmis:name the type-based entry is kept, and a property present only on the object is
            // appended at the end.
            bool pContain = false;
            foreach (cmisProperty p1 in modObjecteProperties)
            {
                pContain = false;
                foreach (cmisProperty p2 in modRepositoryProperties)
                {
                    if (p1.propertyDefinitionId == p2.propertyDefinitionId)
                    {
                        pContain = true;
                    }
                }
                if (!pContain)
                {
                    modRepositoryProperties.Add(p1);
                }
            }

            //Build the cmis property type to be modified
            cmisPropertiesType moficiedProperties = cmisUtil.BuildPropertyType(modRepositoryProperties);

            // Unlike the other operations, these errors carry the underlying exception message in
            // their text instead of a fixed message key.
            try
            {
                this.GetCmisService().UpdateProperties(objectId, moficiedProperties);
            }
            catch (SoapException nsoapex)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UpdateProperties: " + nsoapex.Message, this._ConnectionInfo, objectId, "UpdateProperties");
            }
            catch (FormatException nxmles)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UpdateProperties: " + nxmles.Message, this._ConnectionInfo, objectId, "UpdateProperties");
            }
            catch (WebException nwe)
            {
                throw new ECMConfigurationException(BaseApplicationException.ENumberError.ecmFileOperationError, "Configuration: " + nwe.Message, this._ConnectionInfo);
            }
        }

        /// <summary>
        /// Returns whatever string the service returns for the check-out, unchanged.
        /// </summary>
        public string CheckOutFile(string ecmId)
        {
            string result = null;
            try
            {
                result = this.GetCmisService().CheckOut(ecmId);
            }
            catch (SoapException nsoapex)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableCheckOutFile", this._ConnectionInfo, ecmId, "CheckOutFile");
            }
            catch (FormatException nxmles)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableCheckOutFile", this._ConnectionInfo, ecmId, "CheckOutFile");
            }
            catch (WebException nwe)
            {
                throw new ECMConfigurationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableConnectECM", this._ConnectionInfo);
            }

            return result;
        }

        public string CheckInFile(string ecmId, byte[] newFileContent)
        {
            string result = null;
            try
            {
                // The third argument to CheckIn is passed as null here; only the id and the new
                // bytes come from the caller.
                result = this.GetCmisService().CheckIn(ecmId, newFileContent, null);
            }
            catch (SoapException nsoapex)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableCheckInFile", this._ConnectionInfo, ecmId, "CheckIn");
            }
            catch (FormatException nxmles)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableCheckInFile", this._ConnectionInfo, ecmId, "CheckIn");
            }
            catch (WebException nwe)
            {
                throw new ECMConfigurationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableConnectECM", this._ConnectionInfo);
            }

            return result;
        }

        /// <summary>
        /// The returned id string is used by DeleteFile as the id to delete.
        /// </summary>
        public string CancelCheckout(string ecmId)
        {
            string result = null;
            try
            {
                result = this.GetCmisService().CancelCheckOut(ecmId);
            }
            catch (SoapException nsoapex)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableCancelCheckOut", this._ConnectionInfo, ecmId, "CancelCheckOut");
            }
            catch (FormatException nxmles)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableCancelCheckOut", this._ConnectionInfo, ecmId, "CancelCheckOut");
            }
            catch (WebException nwe)
            {
                throw new ECMConfigurationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableConnectECM", this._ConnectionInfo);
            }

            return result;
        }

        /// <summary>
        /// Deletion takes two remote calls in this order: cancel the check-out, then delete using
        /// the id that cancel returned rather than the id passed in. A failure in the first call is
        /// reported with the cancel's message key, not the delete's.
        /// </summary>
        public void DeleteFile(string ecmId)
        {
            string cmisId = null;

            //Get cmis id from ECM
            cmisId = this.CancelCheckout(ecmId);

            try
            {
                this.GetCmisService().DeleteFile(cmisId);
            }
            catch (SoapException nsoapex)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableDeleteFileECM", this._ConnectionInfo, ecmId, "DeleteFile");
            }
            catch (FormatException nxmles)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableDeleteFileECM", this._ConnectionInfo, ecmId, "DeleteFile");
            }
            catch (WebException nwe)
            {
                throw new ECMConfigurationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableConnectECM", this._ConnectionInfo);
            }
        }

        /// <summary>
        /// Maps the service's CMIS status onto the application status; a checked-out document
        /// counts as PrivateWorkingCopy only when the configured user is the one holding it.
        /// </summary>
        public CECMStatus.ECMStatus GetFileStatus(string ecmId)
        {
            CECMStatus.ECMStatus result = CECMStatus.ECMStatus.UNDEFINED;
            CECMStatusTO status = null;

            try
            {
                status = this.GetCmisService().GetCMISObjectStatus(ecmId);
            }
            catch (SoapException nsoapex)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableGetFileStatusECM", this._ConnectionInfo, ecmId, "GetCMISObjectStatus");
            }
            catch (FormatException nxmles)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableGetFileStatusECM", this._ConnectionInfo, ecmId, "GetCMISObjectStatus");
            }
            catch (WebException nwe)
            {
                throw new ECMConfigurationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableConnectECM", this._ConnectionInfo);
            }
            catch (Exception e)
            {
                // Any other exception from the status call is reported the same way as a refused
                // status request.
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableGetFileStatusECM", this._ConnectionInfo, ecmId, "GetCMISObjectStatus");
            }

            switch (status.Status)
            {
                case CECMCMISStatus.ECMCMISStatus.Versioned:
                    result = CECMStatus.ECMStatus.Versioned;
                    break;
                case CECMCMISStatus.ECMCMISStatus.Updatable:
                    result = CECMStatus.ECMStatus.Updatable;
                    break;
                case CECMCMISStatus.ECMCMISStatus.CHECKOUT:
                    // string.Equals is an ordinal, case-sensitive comparison, so a configured user
                    // Admin and a holder admin are different users and the result is CHECKEDOUT.
                    if (_ConnectionInfo.Parameters.User.Equals(status.CheckedOutByUser))
                    {
                        result = CECMStatus.ECMStatus.PrivateWorkingCopy;
                    }
                    else
                    {
                        result = CECMStatus.ECMStatus.CHECKEDOUT;
                    }
                    break;
                default:
                    // This throw sits outside the try block, so it reaches the caller as a plain
                    // Exception rather than being wrapped.
                    throw new Exception("Invalid ecm status");
            }

            return result;
        }

        /// <summary>
        /// Return true if exist other file with same file name in ECM
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public bool ExistFileinECM(string FileName)
        {
            // Searches the configured folder by file name; a non-null objects collection counts as
            // a match without looking at how many objects it holds.
            try
            {
                //Get a search using folder Id and name file
                CMIS.CMIS10.DiscoveryService.cmisObjectListType search = this.GetCmisService().SearchFile(_ConnectionInfo.Parameters.FolderId, FileName);

                //Return false if file does not exist
                if (search != null && search.objects != null)
                {
                    return true;
                }
                return false;
            }
            catch (SoapException nsoapex)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableSearchFileECM", this._ConnectionInfo, null, "ExistFileinECM");
            }
            catch (FormatException nxmles)
            {
                throw new RefusedOperationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableSearchFileECM", this._ConnectionInfo, null, "ExistFileinECM");
            }
            catch (WebException nwe)
            {
                throw new ECMConfigurationException(BaseApplicationException.ENumberError.ecmFileOperationError, "UnableConnectECM", this._ConnectionInfo);
            }
        }

        /// <summary>
        /// Creates the CMIS proxy.
        /// </summary>
        /// <returns></returns>
        private ICMISServices GetCmisService()
        {
            // Built once per manager from the stored configuration and reused for every later
            // call.
            if (this._Service == null)
            {
                this._Service = CCMISFactory.GetCMISService(this._ConnectionInfo);
            }

            return this._Service;
        }

        /// <summary>
        /// Read-only access to the configuration chosen at construction.
        /// </summary>
        public CECMConfiguration ConnectionInfo
        {
            get
            {
                return _ConnectionInfo;
            }
        }
    }
}
