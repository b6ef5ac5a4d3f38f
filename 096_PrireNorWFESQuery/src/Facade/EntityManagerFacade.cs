/*
 * Reads attribute values by XPath from a case or from an entity instance, and reads the content of
 * files uploaded to an entity. An entity can be identified by a surrogate key or by a
 * BusinessKeyVO, which GetEntitySurrogateKey first turns into a surrogate key. GetBaseEntity then
 * loads the entity through the default persistence manager. Both GetAttributeValue overloads
 * return null when no case or entity is found, rather than throwing.
 */
using System;
using System.Collections.Generic;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities.DA;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL.Util;
using PrireNor.Authentication;
using PrireNor.EntityManager.Entities;
using Prirenor.UtilCommon;

namespace PrireNor.WFES.Query.Facade
{
    public class EntityManagerFacade : EMFacade
    {
        /// <summary>
        /// Business key parts with a null value are left out of the lookup. Every other value is
        /// cast to string, so a non-string value throws InvalidCastException. The matched
        /// instance's SurrogateKeyValue is converted to long.
        /// </summary>
        public long GetEntitySurrogateKey(BusinessKeyVO vo)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (string key in vo.BusinessKeys.Keys)
            {
                if (vo.BusinessKeys[key] != null)
                {
                    string value = (string)vo.BusinessKeys[key];
                    dictionary.Add(key, value);
                }
            }

            var entityInstance = BACEntityManagerUtil.GetEntityInstanceFromBusinessKey(vo.IdEntity, dictionary);
            long resp = Convert.ToInt64(entityInstance.SurrogateKeyValue);

            return resp;
        }

        public object GetAttributeValue(int idCase, string xpath)
        {
            object res = null;


            // Looks the process up by case id alone. If no process exists, res stays null.
            var process = PrireNor.WFES.CProcessManager.getProcessInstance(
                                                        null,
                                                        idCase);

            if (process != null)
            {
                res = process.caseScope.getXPath(xpath);
            }

            return res;
        }

        public object GetAttributeValue(int idEntity, object key, string xpath)
        {
            long surrogateKey;
            object resp = null;

            // A BusinessKeyVO is resolved through the business key lookup. Any other key goes
            // through Convert.ToInt64, so an int 42 or a string "42" both become 42, and a null
            // key becomes 0.
            var compositeKey = key as BusinessKeyVO;
            if (compositeKey != null)
            {
                surrogateKey = GetEntitySurrogateKey(compositeKey);
            }
            else
            {
                surrogateKey = Convert.ToInt64(key);
            }

            var entity = GetBaseEntity(idEntity, surrogateKey);
            if (entity != null)
            {
                resp = entity.getXPath(xpath);
            }

            return resp;
        }

        /// <summary>
        /// The entity metadata name is used to build the persisted type name, so a metadata name
        /// Customer is looked up as PrireNor.EntityManager.Entities.Customer. The default
        /// persistence manager must be a PersistenceManager, or the cast throws.
        /// </summary>
        private static BaseEntity GetBaseEntity(int idEntity, long idSurrogateKey)
        {
            CEntityMD baseEntity = CEntityManagerMD.GetEntityMD(idEntity);

            PersistenceManager pm = (PersistenceManager)PersistenceManagerFactory.getDefaultPersistenceManager();
            // The entity type name is built from the metadata name inside the
            // PrireNor.EntityManager.Entities namespace.
            var entity = (BaseEntity)pm.find("PrireNor.EntityManager.Entities." + baseEntity.Name, idSurrogateKey);
            return entity;
        }

        /// <summary>
        /// Takes two steps. The default file upload accessor first finds the upload record to learn
        /// its content type. The accessor for that content type then recovers the record for the
        /// entity. The signed byte data is converted to a byte array for FileConent.
        /// </summary>
        public FileDataVO GetFileData(int idEnt, long surrogateKey, long fileUploadId)
        {
            var entity = GetBaseEntity(idEnt, surrogateKey);
            var record = FileUploadDAFactory.getFileUploadDA(FileUploadDAFactory.getFileUploadDA().findBAFileUpload(fileUploadId).getIdContentType()).recoverUploadRecordById(entity, fileUploadId);
            sbyte[] fileData = record.getData();

            return new FileDataVO
            {
                FileConent = UtilCommons.ArrayConvertToByte(fileData),
                FileName = record.getFileName()
            };
        }
    }
}
