/*
 * Answers metadata questions about entities and their attributes (names, types, keys, related
 * entities) and resolves dotted attribute paths for callers outside the entity manager. Most
 * methods load the entity's metadata through CEntityManager, by guid or numeric id, and then
 * resolve a path with BACEntityManagerUtil.GetEMAttXPath. When the path names nothing they return
 * a neutral value (null, empty string, 0 or Guid.Empty) instead of throwing. A few methods reach
 * instance data: finding an instance by business key through a filtered entity list, reading one
 * attribute value or an uploaded file, and converting between instance guids and surrogate keys.
 * The class holds no state of its own and is registered as the lifetime-scoped default
 * implementation of its interface.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Prirenor.Interfaces.Entities;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Defs;
using PrireNor.EntityManager.DataQuery;
using PrireNor.EntityManager.XpathQuery;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.Util;
using PrireNor.Web.Interfaces.AdhocProcesses;
using PrireNor.Web.Interfaces.PAL;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;
using PrireNor.EntityManager.Util;

namespace PrireNor.EntityManager.PAL
{
    /// <summary>
    /// Place of services realted to Entity Manager useful to isolate those services
    /// of consumers
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class BACEntityManagerUtilServices : IBACEntityManagerUtilServices
    {

        /// <summary>
        /// GetBaseEntity using entity Id and surrogateKey value
        /// </summary>
        /// <param name="templateData">Entity guid and surrogate key</param>
        /// <returns>List BaseEntity</returns>
        public List<IBaseEntity> GetBaseEntity(EntityTemplateData templateData)
        {
            // The builder collects the entity class guid and the surrogate key, and Query hands
            // them to the evaluator's GetBaseEntityByGuid, passed here as a method group. new
            // Guid(string) throws a FormatException when GuidEntity is not a guid string.
            return XpathQueryParameterVO.Builder()
                    .addGuidClass(new Guid(templateData.GuidEntity))
                    .addIdSurrogateKey(templateData.SurrogateKey)
                    .Query(XpathEvaluatorFactory.CreateXpathEvaluatorService().GetBaseEntityByGuid<IBaseEntity>);
        }

        /// <summary>
        /// Gets the name of the entity.
        /// </summary>
        /// <param name="entityId">Type entityId</param>
        /// <returns>returns String</returns>
        public String GetEntityName(Guid entityId)
        {
            return CEntityManager.GetEntity(entityId).Name;
        }

        /// <summary>
        ///    Gets the attribute type from the metadata model from XPath
        /// </summary>
        /// <param name="entityId">Type entityId</param>
        /// <param name="sAttPath">Type String</param>
        /// <returns>returns Attribute type</returns>
        public EDataType GetAttribType(Guid entityId, String sAttPath)
        {
            CAttribute att = BACEntityManagerUtil.GetEMAttXPath(CEntityManager.GetEntity(entityId), sAttPath);
            if (att == null)
            {
                // The return type is not nullable, so the enum value 0 stands for "no attribute at
                // that path".
                return 0;
            }
            return att.Type;
        }

        /// <summary>
        /// Gets the attribute at the xpath of the entity: its id, data type and related entity.
        /// </summary>
        /// <param name="entityId">Type entityId</param>
        /// <param name="sAttPath">Type String</param>
        /// <returns>The attribute, or null when the xpath names none.</returns>
        public PrireNor.Web.Interfaces.PAL.Model.AttributeVO GetAttribByXPath(Guid entityId, String sAttPath)
        {
            CAttribute att = BACEntityManagerUtil.GetEMAttXPath(CEntityManager.GetEntity(entityId), sAttPath);
            if (att == null)
            {
                return null;
            }
            // The type is copied twice, as its integer value and as its enum name, next to the
            // attribute id, its related entity and the id of the entity that owns it.
            return new PrireNor.Web.Interfaces.PAL.Model.AttributeVO { Id = att.Id, AttributeTypeInt = (int)att.Type, RelatedEntity = att.RelatedEntity, IdEnt = att.IdEnt, AttributeTypeString = att.Type.ToString() };
        }

        /// <summary>
        /// Gets the entity holding the last attribute of the xpath: each part before it is a relation
        /// attribute (its related entity) or a fact (its right entity; a 1-1 fact cannot be searched).
        /// </summary>
        /// <param name="entityId">Type entityId</param>
        /// <param name="xpath">Type String</param>
        /// <returns>The entity's type.</returns>
        public PrireNor.Web.Interfaces.PAL.Model.QueryEntityVO GetQueryEntityById(int entityId, String xpath)
        {
            CEntity entity = CEntityManager.GetEntity(entityId);
            // Example: "customer.address.city" moves through "customer" and "address" only. The
            // last part is the attribute itself and is never visited, so a one-part path returns
            // the starting entity's type.
            string[] names = xpath.Split('.');
            for (int i = 0; i < names.Length - 1; i++)
            {
                // Attributes are checked before facts, so when an attribute and a fact share a
                // name the attribute's related entity is followed.
                CAttribute att = CEMUtil.GetAttributeByKey(entity, names[i]);
                if (att != null)
                {
                    entity = att.RelatedEntity;
                }
                else if (entity.Facts.ContainsKey(names[i]))
                {
                    CFact fact = entity.Facts[names[i]];
                    if (fact.RelationType == Prirenor.BusinessEntities.Entities.FactRelationType.Single_Single)
                    {
                        // A fact whose relation is Single_Single stops the walk; the message is
                        // formatted with the whole xpath.
                        throw new ApplicationException(string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CWorkItemQueryDA_CannotSearchSSFact", "Cannot Search 1-1 Facts"), xpath));
                    }
                    entity = fact.RightEntity;
                }
                else
                {
                    // A part that is neither an attribute nor a fact of the current entity throws,
                    // naming that entity and the xpath.
                    throw new ApplicationException(string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CWorkItemQueryDA_InvalidEntityPath", "Invalid Entity Path"), entity.Name, xpath));
                }
            }
            return new PrireNor.Web.Interfaces.PAL.Model.QueryEntityVO { Type = entity.Type };
        }

        /// <summary>
        /// Gets the name of the entity's surrogate key column.
        /// </summary>
        /// <param name="entityId">Type entityId</param>
        /// <returns>returns String</returns>
        public String GetEntitySurrogateKey(int entityId)
        {
            return CEntityManager.GetEntity(entityId).SurrogateKey;
        }

        /// <summary>
        /// Get the attribute type as String
        /// </summary>
        /// <param name="entityId">Type entityId</param>
        /// <param name="sAttPath">Type sAttPath</param>
        /// <returns></returns>
        public String GetAttribTypeAsString(Guid entityId, String sAttPath)
        {
            CAttribute att = BACEntityManagerUtil.GetEMAttXPath(CEntityManager.GetEntity(entityId), sAttPath);
            if (att == null)
            {
                return null;
            }

            // The checks run in this order, so an upload attribute that is also displayed as an
            // image or letter reports "Upload". Any other attribute falls back to its data type's
            // enum name.
            if (att.AttributeType.IsFileUpload)
            {
                return "Upload";
            }

            if (att.DisplayType == Prirenor.BusinessEntities.Forms.RenderType.Image)
            {
                return "Image";
            }

            if (att.DisplayType == Prirenor.BusinessEntities.Forms.RenderType.Letter)
            {
                return "Letter";
            }

            return att.Type.ToString();
        }

        /// <summary>
        ///    Returns true if the attribute have a related entity false otherwise
        /// </summary>
        /// <param name="entityId">Type entityId</param>
        /// <param name="sAttPath">Type sAttPath</param>
        /// <returns></returns>
        public Boolean HasAttribRelatedEntity(Guid entityId, String sAttPath)
        {
            CAttribute att = BACEntityManagerUtil.GetEMAttXPath(CEntityManager.GetEntity(entityId), sAttPath);
            // True only when the path resolves and its attribute points to another entity.
            if (att != null && att.RelatedEntity != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///    Returns the entity display name if the attribute contain a related entity
        /// </summary>
        /// <param name="entityId">Type entityId</param>
        /// <param name="sAttPath">Type sAttPath</param>
        /// <returns></returns>
        public String GetRelatedEntityDisplayName(Guid entityId, String sAttPath)
        {
            CAttribute att = BACEntityManagerUtil.GetEMAttXPath(CEntityManager.GetEntity(entityId), sAttPath);
            if (att != null && att.RelatedEntity != null)
            {
                return att.RelatedEntity.DisplayName;
            }
            // An unresolved path or a plain attribute gives an empty string, never null;
            // GetRelatedEntityName below follows the same rule.
            return String.Empty;
        }

        /// <summary>
        ///    Returns the entity name if the attribute contain a related entity
        /// </summary>
        /// <param name="entityId">Type entityId</param>
        /// <param name="sAttPath">Type sAttPath</param>
        /// <returns></returns>
        public String GetRelatedEntityName(Guid entityId, String sAttPath)
        {
            CAttribute att = BACEntityManagerUtil.GetEMAttXPath(CEntityManager.GetEntity(entityId), sAttPath);
            if (att != null && att.RelatedEntity != null)
            {
                return att.RelatedEntity.Name;
            }
            return String.Empty;
        }

        /// <summary>
        ///    Returns the entity attrib business key names list 
        /// </summary>
        /// <param name="entityId">Type entityId</param>
        public List<string> GetBizKeyAttributesNames(Guid entityId)
        {
            // Names come back in the order of the entity's BizKeyAttributes collection.
            return CEntityManager.GetEntity(entityId).BizKeyAttributes.Select(bk => bk.Name).ToList();
        }

        /// <summary>
        ///    Returns the attribute value for the specified object
        /// </summary>
        /// <param name="entityId">Type entityId</param>
        /// <param name="attribName">Type attribName</param>
        public object GetAttribValue(Guid entityId, string attribName, long surrogateKeyValue)
        {
            // The guid is first turned into the numeric metadata id. The instance is then loaded
            // by surrogate key, and the value is read through the attribute indexer by name.
            return CEntityManager.GetEntity(CEntityManagerMD.GetEntityMD(entityId).Id, surrogateKeyValue).Attributes[attribName].Value;
        }

        public Guid GetGuidById(Guid entityId, long surrogateKeyValue)
        {
            return PrirenorIdUtil.GetGuidById(entityId, surrogateKeyValue);
        }

        /// <summary>
        /// Nullable, so callers must handle the case where PrirenorIdUtil finds no id for the
        /// instance guid.
        /// </summary>
        public long? GetEntityIdByGuid(Guid entityId, Guid instanceGuid)
        {
            return PrirenorIdUtil.GetIdByGuid(entityId, instanceGuid);
        }
        public int GetEntityID(Guid entityId)
        {
            return CEntityManager.GetEntityIdFromGuid(entityId);
        }
        public Guid GetEntityGuid(Guid contextEntityGuid, string xpath)
        {
            // Unlike the attribute lookups above, this resolves the path to the entity it ends on.
            // Guid.Empty means the path did not resolve.
            CEntity entity = BACEntityManagerUtil.GetEMEntityXPath(CEntityManager.GetEntity(contextEntityGuid), xpath);
            if (entity != null)
            {
                return entity.GuidEnt;
            }
            return Guid.Empty;
        }

        public EntityType GetEntityType(Guid entityGuid)
        {
            return CEntityManager.GetEntity(entityGuid).Type;
        }

        /// <summary>
        /// Return instance identifier (surrogate key) based on the unique value of the field that has a unique constraint (that is defined by the user explicitly)
        /// </summary>
        /// <param name="businessKeyAttribName"></param>
        /// <param name="businessKeyValue"></param>
        /// <returns></returns>
        public long GetEntityInstanceIdFromBusinessKeyValue(Guid entityGuid, string businessKeyAttribName, object businessKeyValue)
        {
            CEntity entity = CEntityManager.GetEntity(entityGuid);

            String filter;
            CAttribute att = entity.Attributes[businessKeyAttribName];
            // Text attributes are compared as quoted literals with each single quote doubled.
            // Example: lastName and O'Brien give "lastName = 'O''Brien'". Every other type goes
            // through GetNonStringKeyLiteral.
            if (att.Type == EDataType.NText || att.Type == EDataType.NVarChar)
            {
                filter = string.Format("{0} = '{1}'", businessKeyAttribName, Convert.ToString(businessKeyValue).Replace("'", "''"));
            }
            else
            {
                filter = string.Format("{0} = {1}", businessKeyAttribName, GetNonStringKeyLiteral(businessKeyAttribName, businessKeyValue));
            }

            // Only the filter argument is filled in for the entity list query.
            var entities = entity.GetEntityList("", "", filter, "", false);
            // Exactly one match is required; zero or several matches both throw the same
            // exception.
            if (entities.Length == 1)
            {
                return Convert.ToInt64(entities[0].SurrogateKeyValue);
            }
            else
            {
                throw new ApplicationException("Invalid business key parameter value for '" + businessKeyAttribName + "' field");
            }
        }

        /// <summary>
        /// A value that is not a string is returned unchanged and later formatted by string.Format
        /// with the current culture. A string is accepted only if it parses as an invariant-culture
        /// decimal (sign, decimal point and exponent allowed, no thousands separators) or as a
        /// boolean, and it is returned trimmed. Example: " 42.5 " becomes "42.5", "1e3" stays
        /// "1e3", and "abc" throws.
        /// </summary>
        private static object GetNonStringKeyLiteral(string businessKeyAttribName, object businessKeyValue)
        {
            var text = businessKeyValue as string;
            if (text == null)
            {
                return businessKeyValue;
            }

            decimal number;
            bool flag;
            if (decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) || bool.TryParse(text, out flag))
            {
                return text.Trim();
            }

            throw new ApplicationException("Invalid business key parameter value for '" + businessKeyAttribName + "' field");
        }

        public object GetProcessEntity(int? processEntityId)
        {
            // A null id gives null instead of an instance.
            if (processEntityId == null)
            {
                return null;
            }

            return BAPropertyUtils.createEntityInstance(CEntityManager.GetEntity(processEntityId.Value).Name);
        }

        /// <summary>
        /// Reads the upload record of the instance as 096's EntityManagerFacade.GetFileData does: the
        /// instance through the default persistence manager, the file through the data-access object of
        /// the upload's content type.
        /// </summary>
        public PrireNor.WFES.Query.Facade.FileDataVO GetFileData(int idEnt, long surrogateKey, long fileUploadId)
        {
            // The metadata gives the entity name, which builds the class name
            // "PrireNor.EntityManager.Entities.<Name>" used by the persistence manager to load the
            // instance.
            CEntityMD entityMD = CEntityManagerMD.GetEntityMD(idEnt);
            var pm = (PrireNor.EntityManager.Persistence.PersistenceManager)PrireNor.EntityManager.Persistence.PersistenceManagerFactory.getDefaultPersistenceManager();
            var entity = (PrireNor.EntityManager.Entities.BaseEntity)pm.find("PrireNor.EntityManager.Entities." + entityMD.Name, surrogateKey);
            // Two steps: the generic upload data-access object looks up the upload only to learn
            // its content type id, and the data-access object for that content type then reads the
            // record.
            var dataAccess = PrireNor.EntityManager.Entities.DA.FileUploadDAFactory.getFileUploadDA(PrireNor.EntityManager.Entities.DA.FileUploadDAFactory.getFileUploadDA().findBAFileUpload(fileUploadId).getIdContentType());
            var record = dataAccess.recoverUploadRecordById(entity, fileUploadId);
            // The record's data is converted to a byte array and returned with its file name.
            return new PrireNor.WFES.Query.Facade.FileDataVO
            {
                FileConent = Prirenor.UtilCommon.UtilCommons.ArrayConvertToByte(record.getData()),
                FileName = record.getFileName()
            };
        }
    }
}
