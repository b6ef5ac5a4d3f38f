/*
 * Adapts CEntityManager entities and attributes to the service's Model.Entity and Model.Attribute
 * types. Incoming xpaths are first converted with BACEntityManagerUtil.convertXPathToMetadata,
 * then resolved either from the root or relative to an entity found by Guid. Model.Entity keeps
 * the source CEntity in OriginalEntity, and IsDirectAttribute and GetEntityList work on that
 * object. The class has no fields, so the singleton shares no state between calls.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.EntityManager;
using PrireNor.PAL.Util;
using System.Web;
using PrireNor.EntityManager.ClassGenerator;
using PrireNor.Log;
using System.Data.SqlTypes;
using PrireNor.PAL;
using PrireNor.EntityManager.Entities;

#endregion

namespace PrireNor.WFES.Util.MapInfoService
{
    using System.Runtime.CompilerServices;

    using Prirenor.Injection.Attributes;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class EntityManagerFacade : IEntityManagerFacade
    {
        #region Public Methods

        /// <summary>
        /// Resolves the path with no starting entity; Guid.Empty is the value the two-argument
        /// overload treats as no context.
        /// </summary>
        public Model.Entity GetEntityFromPath(string xpath)
        {
            return GetEntityFromPath(xpath, Guid.Empty);
        }

        public Model.Entity GetEntityFromPath(string xpath, Guid entityGuid)
        {
            string newXpath = BACEntityManagerUtil.convertXPathToMetadata(xpath);
            CEntity originalEntity = null;

            // With a Guid, the method maps the Guid to an entity id, loads that entity and
            // resolves the converted path from it. Without one, it resolves the path from the root
            // and passes no facts.
            if ( entityGuid != Guid.Empty )
            {
                originalEntity = BACEntityManagerUtil.GetEMEntityXPath( CEntityManager.GetEntity(CEntityManager.GetEntityIdFromGuid(entityGuid)), newXpath );
            }
            else
            {
                originalEntity = CEntityManager.GetEntityFromPathWithFacts(newXpath, null);
            }

            // A null surrogate key is exposed as an empty string rather than null.
            string surrogateKeyValue = string.Empty;

            if (originalEntity.SurrogateKeyValue != null)
            {
                surrogateKeyValue = originalEntity.SurrogateKeyValue.ToString();
            }

            Model.Entity entity = new Model.Entity
            {
                Id = originalEntity.Id,
                OriginalEntity = originalEntity,
                Type = originalEntity.Type,
                SurrogateKeyValue = surrogateKeyValue,
                Name = originalEntity.Name
            };

            // Only the name and type of each business-key attribute are copied; the full
            // CAttribute stays reachable through OriginalEntity.
            foreach (CAttribute attribute in originalEntity.BizKeyAttributes)
            {
                entity.BizKeyAttributes.Add(new Model.Attribute
                {
                    Name = attribute.Name,
                    Type = attribute.Type
                });
            }

            return entity;
        }


        /// <summary>
        /// Walks the dotted path from the entity. An attribute segment moves to its related entity,
        /// a fact segment ends the walk with false, and a segment that is neither is skipped
        /// without moving. Reaching a null entity ends the walk with true. Example: for
        /// Customer.Total, where Customer is an attribute whose related entity has Total as a fact,
        /// the result is false. The path is not passed through convertXPathToMetadata here.
        /// </summary>
        public bool IsDirectAttribute(Model.Entity entity, string xpath)
        {
            bool isDirectAttribute = true;
            string[] xpathElements = xpath.Split('.');
            CEntity entityOriginal = entity.OriginalEntity;

            for (int i = 0; i < xpathElements.Length; i++)
            {
                string value = xpathElements[i];
                if (entityOriginal == null)
                {
                    isDirectAttribute = true;
                    break;
                }
                if (entityOriginal.Attributes.ContainsKey(value))
                {
                    entityOriginal = entityOriginal.Attributes[value].RelatedEntity;
                }
                else if (entityOriginal.Facts.ContainsKey(value))
                {
                    isDirectAttribute = false;
                    break;
                }
            }

            return isDirectAttribute;
        }

        /// <summary>
        /// Only the where clause is passed; the other three arguments are empty strings. The
        /// returned entities have no OriginalEntity and no business-key attributes, and a null
        /// surrogate key becomes an empty string.
        /// </summary>
        public Model.Entity[] GetEntityList(Model.Entity entity, string whereClausule)
        {
            CEntity[] entities = entity.OriginalEntity.GetEntityList("", "", whereClausule, "");

            List<Model.Entity> list = new List<Model.Entity>();
            string surrogateKeyValue;

            foreach (CEntity ent in entities)
            {
                if (ent.SurrogateKeyValue != null)
                {
                    surrogateKeyValue = ent.SurrogateKeyValue.ToString();
                }
                else
                {
                    surrogateKeyValue = string.Empty;
                }
                list.Add(
                    new Model.Entity
                    {
                        Id = ent.Id,
                        Type = ent.Type,
                        SurrogateKeyValue = surrogateKeyValue,
                        Name = ent.Name
                    }
                );
            }

            return list.ToArray();
        }

        public Model.Attribute GetAttribute(Model.Entity entity, string sXPath)
        {
            CAttribute eAttribute = null;
            Model.Attribute attributeModel = null;

            // A null entity or an empty path returns null instead of throwing.
            if (entity != null)
            {
                if (sXPath.Length > 0)
                {
                    string newXpath = BACEntityManagerUtil.convertXPathToMetadata(sXPath);
                    // Reloads the entity by Id instead of using OriginalEntity. It checks only the
                    // last one or two path segments against that entity's own attributes and does
                    // not walk related entities.
                    CEntity eEntity = CEntityManager.GetEntity(entity.Id);
                    string[] sValues = newXpath.Split('.');
                    string sAttributeName = sValues[sValues.Length - 1];
                    if (eEntity.Attributes.ContainsKey(sAttributeName))//Search the attribute in the entity
                    {
                        eAttribute = eEntity.Attributes[sAttributeName];
                    }
                    else
                    {
                        // A path ending in data or fileName addresses part of a file upload
                        // record, so the attribute is the segment before it; for Photo.data the
                        // result describes Photo. A one-segment path that matches no attribute has
                        // no earlier segment and throws IndexOutOfRangeException. Otherwise an
                        // unknown name throws InvalidOperationException naming the path and the
                        // entity.
                        if (eEntity.Attributes.ContainsKey(sValues[sValues.Length - 2]) && (sAttributeName.Equals("data") || sAttributeName.Equals("fileName")))
                        {
                            eAttribute = eEntity.Attributes[sValues[sValues.Length - 2]];
                        }
                        else
                        {
                            throw new InvalidOperationException("Cannot find " + sXPath + " in entity with name " + eEntity.Name);
                        }
                    }

                    // Both upload flags are false when the attribute has no AttributeType.
                    attributeModel = new Model.Attribute
                    {
                        DisplayType = eAttribute.DisplayType,
                        Name = eAttribute.Name,
                        Type = eAttribute.Type,
                        IsFileUpload = eAttribute.AttributeType != null && eAttribute.AttributeType.IsFileUpload,
                        IsImageUpload = eAttribute.AttributeType != null && eAttribute.AttributeType.IsImageUpload
                    };
                }
            }
            return attributeModel;

        }

        /// <summary>
        /// With addRelation false, the record already at xpath is reused; with true, a new relation
        /// is added at xpath. The data and fileName sub-paths written here are the suffixes that
        /// GetAttribute maps back to the owning attribute. If the scope returns something that is
        /// not a FileUploadRecord, the cast yields null and the setXPath calls throw.
        /// </summary>
        public void SetFileUploadDataToScope(IScopeable scope, string xpath, sbyte[] data, string filename, bool addRelation)
        {
            FileUploadRecord fileUploadRecord;
            if (!addRelation)
            {
                fileUploadRecord = scope.getXPath(xpath) as FileUploadRecord;
            }
            else
            {
                fileUploadRecord = scope.addRelation(xpath) as FileUploadRecord;
            }

            fileUploadRecord.setXPath("data", data);
            fileUploadRecord.setXPath("fileName", filename);
        }

        /// <summary>
        /// Unlike GetEntityFromPath, this copies SurrogateKey rather than SurrogateKeyValue and
        /// leaves BizKeyAttributes empty.
        /// </summary>
        public Model.Entity GetEntityFromGuid(Guid entityGuid)
        {
            CEntity originalEntity = CEntityManager.GetEntity(CEntityManager.GetEntityIdFromGuid(entityGuid));

            Model.Entity entity = new Model.Entity
            {
                Id = originalEntity.Id,
                OriginalEntity = originalEntity,
                Type = originalEntity.Type,
                SurrogateKeyValue = originalEntity.SurrogateKey,
                Name = originalEntity.Name
            };

            return entity;
        }

        /// <summary>
        /// Uses the same mapping as GetEntityFromGuid but starts from the numeric entity id.
        /// </summary>
        public Model.Entity GetEntityFromId(int entityId)
        {
            CEntity originalEntity = CEntityManager.GetEntity(entityId);

            Model.Entity entity = new Model.Entity
            {
                Id = originalEntity.Id,
                OriginalEntity = originalEntity,
                Type = originalEntity.Type,
                SurrogateKeyValue = originalEntity.SurrogateKey,
                Name = originalEntity.Name
            };

            return entity;
        }
        #endregion

    }
}
