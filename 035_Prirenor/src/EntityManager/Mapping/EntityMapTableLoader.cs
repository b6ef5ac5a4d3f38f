/*
 * Builds a ClassTree for one entity so it can be shown as a tree, and each node carries an XML
 * schema annotation with its id, guid, type name, display name and display type, plus an icon
 * resource when its type has one. GetEntityData loads the entity by int or Guid id. Depending on
 * the requested data type, it then adds nodes for the entity's attributes, facts and
 * user-associated attributes, or for the entity behind a fact. Plain attribute types are mapped to
 * EntityDataType values. Any mapped value whose name is in the hidden-types list becomes None, and
 * that attribute is then left out.
 */
using Prirenor.BusinessEntities.Entities;
using Prirenor.BusinessEntities.Forms;
using Prirenor.BusinessEntities.Mapping;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.Entities;
using Prirenor.UtilCommon;
using System.Collections.Generic;
using System.Xml.Schema;

namespace PrireNor.EntityManager.Mapping
{
    internal class EntityMapTableLoader
    {
        #region Properties
        /// <summary>
        /// This constant is non-empty, so only the icon name decides whether the ResourceFile and
        /// Image entries are written into an annotation.
        /// </summary>
        protected const string ImageResourcePath = "EntityManager.Nodes";
        /// <summary>
        /// Replaced by the list passed to each GetEntityData call; a null list means nothing is
        /// hidden.
        /// </summary>
        protected List<string> hiddenTypes = new List<string>();
        #endregion

        /*
         * Get all the entity data with each of the given id, then returns a ClassTree with this data.
         * This ClassTree is used to produce the tree in the GUI.
         */
        
        #region Implementation

        public virtual ClassTree GetEntityData(int id, EntityDataType type, List<string> hiddenTypes, bool includeRightEntity)
        {
            CEntity entity = CEntityManager.GetEntity(id);
            return GetEntityDataInternal(entity, type, hiddenTypes, includeRightEntity);
        }

        public virtual ClassTree GetEntityData(System.Guid id, EntityDataType type, List<string> hiddenTypes, bool includeRightEntity)
        {
            CEntity entity = CEntityManager.GetEntity(id);
            return GetEntityDataInternal(entity, type, hiddenTypes, includeRightEntity);
        }

        private ClassTree GetEntityDataInternal(CEntity entity, EntityDataType type, List<string> hiddenTypes, bool includeRightEntity)
        {
            // The list must be stored before any node is built, because the attribute type mapping
            // reads it through this field rather than through a parameter.
            this.hiddenTypes = hiddenTypes;
            // The root takes the requested type rather than the entity's own kind, so its
            // annotation and icon follow the caller's choice.
            ClassTree treeRoot = GetEntityTree(entity.Id, entity.GuidEnt, type, entity.Name);
            treeRoot.Sorted = true;

            // For the five entity kinds the root gets child nodes for attributes, facts and
            // user-associated attributes; any other type except Fact leaves the root without
            // children.
            if (type == EntityDataType.ApplicationEntity || type == EntityDataType.MasterEntity ||
                type == EntityDataType.ParameterEntity || type == EntityDataType.SystemEntity ||
                type == EntityDataType.StakeHolderEntity)
            {
                FillAttributesAndFacts(entity, treeRoot);
            }
            else if (type == EntityDataType.Fact)
            {
                // Its single child node reuses the loaded entity's id, guid and name, but takes
                // its kind from the entity's Type, so it gets the matching entity icon instead of
                // the fact one.
                EntityDataType entityType = GetEntityDataType(entity.Type);
                if (includeRightEntity)
                {
                    ClassTree childTree = GetEntityTree(entity.Id, entity.GuidEnt, entityType, entity.Name);
                    treeRoot.Add(childTree);//no children for the fact objects.
                }
                else
                {
                    // Otherwise the entity is looked up again by its GuidEnt, and its members are
                    // attached directly under the root with no intermediate node.
                    CEntity rightentity = CEntityManager.GetEntity(entity.GuidEnt);
                    FillAttributesAndFacts(rightentity, treeRoot);
                }
            }

            // A root with no children is marked not complex, so callers can treat it as a leaf
            // instead of an expandable node.
            if (!treeRoot.HasChildNodes)
                treeRoot.IsComplex = false;

            return treeRoot;
        }

        private void FillAttributesAndFacts(CEntity entity, ClassTree treeRoot)
        {
            // Children are added in this order: plain and referenced attributes, then facts, then
            // user-associated attributes.
            if (entity.Attributes.Count > 0)
            {
                foreach (CAttribute attrib in entity.Attributes.Values)
                {
                    FillAttribute(treeRoot, attrib);
                }
            }

            if (entity.Facts.Count > 0)
            {
                foreach (CFact fact in entity.Facts.Values)
                {
                    // A fact node takes the id and guid of the fact's right-hand entity but the
                    // fact's own name. Its type is always Fact, which bypasses the hidden-list
                    // check.
                    ClassTree childTree = GetEntityTree(fact.RightEntity.Id, fact.RightEntity.GuidEnt, EntityDataType.Fact, fact.Name);
                    treeRoot.Add(childTree);
                }
            }

            //Attribute associated to users
            if (entity.AttributesAssociatedUser.Count > 0)
            {
                foreach (CAttribute attrib in entity.AttributesAssociatedUser.Values)
                {
                    FillAttribute(treeRoot, attrib);
                }
            }
        }

        private void FillAttribute(ClassTree treeRoot, CAttribute attrib)
        {
            ClassTree childTree;
            // A referenced attribute is shown as its related entity, with that entity's kind. The
            // entity-kind mapping does not consult the hidden list, so these nodes are always
            // added.
            if (attrib.RelatedEntity != null)//Is a referenced attribute.
            {
                EntityDataType entityType = GetEntityDataType(attrib.RelatedEntity.Type);
                //The ID, is the references entity ID
                childTree = GetEntityTree(attrib.RelatedEntity.Id, attrib.RelatedEntity.GuidEnt, entityType, attrib.Name, attrib.DisplayType);
            }
            else
            {
                EntityDataType attribType;

                // A plain attribute whose mapped type is hidden yields None, and no node is
                // created for it.
                attribType = GetEntityAttribDataType(attrib.AttributeType.BasicAttributeType.AttributeType);

                childTree = null;
                if (attribType != EntityDataType.None)
                    childTree = GetEntityTree(attrib.Id, attrib.GuidAttrib, attribType, attrib.Name, attrib.DisplayType);
            }

            if (childTree != null)//Add it only if he is a valid entity. (not null)
                treeRoot.Add(childTree);
        }

        /// <summary>
        /// Maps a node type to its icon name. None and any unlisted value give null, in which case
        /// no icon entries go into the annotation. LetterAttribute and FileData share one icon, and
        /// StringAttribute and FileName share another.
        /// </summary>
        public static string GetImageName(EntityDataType dataType)
        {
            string resourceFileName = null;

            switch (dataType)
            {
                case EntityDataType.None:
                    resourceFileName = null;
                    break;
                case EntityDataType.ApplicationEntity:
                    resourceFileName = "EntityApplication";
                    break;
                case EntityDataType.MasterEntity:
                    resourceFileName = "EntityMaster";
                    break;
                case EntityDataType.ParameterEntity:
                    resourceFileName = "EntityParameter";
                    break;
                case EntityDataType.SystemEntity:
                    resourceFileName = "EntitySystem";
                    break;
                case EntityDataType.StakeHolderEntity:
                    resourceFileName = "EntityStakeholder";
                    break;
                case EntityDataType.Fact:
                    resourceFileName = "Facts";
                    break;
                case EntityDataType.BoolAttribute:
                    resourceFileName = "AttributeBoolean";
                    break;
                case EntityDataType.CurrencyAttribute:
                    resourceFileName = "AttributeCurrency";
                    break;
                case EntityDataType.DateAttribute:
                    resourceFileName = "AttributeDate";
                    break;
                case EntityDataType.ImageAttribute:
                    resourceFileName = "AttributeAttachment";
                    break;
                case EntityDataType.FileAttribute:
                    resourceFileName = "AttributeFileUpload";
                    break;
                case EntityDataType.FloatAttribute:
                    resourceFileName = "AttributeFloat";
                    break;
                case EntityDataType.LetterAttribute:
                case EntityDataType.FileData:
                    resourceFileName = "AttributeLetter";
                    break;
                case EntityDataType.NumberAttribute:
                    resourceFileName = "AttributeNumber";
                    break;
                case EntityDataType.StringAttribute:
                case EntityDataType.FileName:
                    resourceFileName = "AttributeString";
                    break;
                case EntityDataType.Attribute:
                    resourceFileName = "Attribute";
                    break;
            }
            return resourceFileName;
        }

        /// <summary>
        /// Gets the tree-class for the actual data of an attrib or an entity.
        /// </summary>
        /// <param name="id">id of the xml class</param>
        /// <param name="type">type of the node (used for define icon)</param>
        /// <param name="name">name of the class.</param>
        private ClassTree GetEntityTree(int id, System.Guid guid, EntityDataType type, string name)
        {
            // Nodes built without a display type record RenderType.None in their annotation.
            return GetEntityTree(id, guid, type, name, RenderType.None);
        }

        private ClassTree GetEntityTree(int id, System.Guid guid, EntityDataType type, string name, RenderType displayType)
        {
            return new ClassTree(GetEntityTreeAnnotation(id, guid, type, name, displayType), name);
        }

        private XmlSchemaAnnotation GetEntityTreeAnnotation(int id, System.Guid guid, EntityDataType type, string name, RenderType displayType)
        {
            // The id, guid, type and name keys are always present. The type value is the enum
            // member's name, which the map utilities parse back into EntityDataType and test by
            // suffix such as "Entity" or "Attribute", so renaming enum members changes how those
            // nodes are treated.
            Dictionary<string, string> info = new Dictionary<string, string>();
            info.Add("id", id.ToString());
            info.Add("guid", guid.ToString());
            info.Add("type", type.ToString());
            info.Add("name", name);

            string imageName = GetImageName(type);
            if (!string.IsNullOrEmpty(ImageResourcePath) && !string.IsNullOrEmpty(imageName))
            {
                info.Add("ResourceFile", ImageResourcePath);
                info.Add("Image", imageName);
            }

            info.Add("displayType", displayType.ToString());

            // The annotation is identified by the numeric id written as a string.
            return UtilCommons.GenerateAnnotation(id.ToString(), info);
        }

        /// <summary>
        /// get the ENtityDataType
        /// </summary>
        /// <param name="entityType">string type de entity type</param>
        /// <returns>
        /// EntityDataType
        /// </returns>
        private EntityDataType GetEntityDataType(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Application:
                    return EntityDataType.ApplicationEntity;

                case EntityType.Master:
                    return EntityDataType.MasterEntity;

                case EntityType.System:
                    return EntityDataType.SystemEntity;

                case EntityType.Parameter:
                    return EntityDataType.ParameterEntity;

                case EntityType.StakeHolder:
                    return EntityDataType.StakeHolderEntity;
            }
            // Any entity kind not listed above, including values outside the enum, is shown as a
            // master entity.
            return EntityDataType.MasterEntity;
        }

        /// <summary>
        /// Get the data type of the attribute
        /// </summary>
        /// <param name="dataType">string type of the attribute</param>
        /// <returns>
        /// EntityDataType
        /// </returns>
        public EntityDataType GetEntityAttribDataType(EAttributeType dataType)
        {
            // Example: Money maps to CurrencyAttribute, which is returned unless
            // "CurrencyAttribute" is in the hidden list; in that case None is returned and
            // FillAttribute adds no node. Guid is counted as a number attribute.
            switch (dataType)
            {
                case EAttributeType.SmallDateTime:
                case EAttributeType.DateTime:
                    return GetEntityDataType(EntityDataType.DateAttribute);

                case EAttributeType.Text:
                case EAttributeType.NText:
                case EAttributeType.ATTLONGTEXT:
                case EAttributeType.XPATH:
                    return GetEntityDataType(EntityDataType.StringAttribute);

                case EAttributeType.Boolean:
                    return GetEntityDataType(EntityDataType.BoolAttribute);

                case EAttributeType.Decimal:
                case EAttributeType.Float:
                case EAttributeType.Real:
                    return GetEntityDataType(EntityDataType.FloatAttribute);

                case EAttributeType.SmallInt:
                case EAttributeType.LONG:
                case EAttributeType.Int:
                case EAttributeType.BigInt:
                case EAttributeType.Numeric:
                case EAttributeType.Guid:
                    return GetEntityDataType(EntityDataType.NumberAttribute);

                case EAttributeType.Money:
                    return GetEntityDataType(EntityDataType.CurrencyAttribute);

                case EAttributeType.Letter:
                    return GetEntityDataType(EntityDataType.LetterAttribute);

                case EAttributeType.IMAGE:
                    return GetEntityDataType(EntityDataType.ImageAttribute);

                case EAttributeType.Upload:
                case EAttributeType.OLE:
                case EAttributeType.ORGANIZATIONALSTRUCTURE:
                    return GetEntityDataType(EntityDataType.FileAttribute);
            }
            // Attribute types not listed fall back to the generic Attribute node, which skips the
            // hidden-list check and is therefore always shown.
            return EntityDataType.Attribute;
        }

        /// <summary>
        /// Gets the type of the entity data based on a set of rules.
        /// </summary>
        /// <param name="entityDataType"></param>
        /// <returns></returns>
        private EntityDataType GetEntityDataType(EntityDataType entityDataType)
        {
            // The match is against the enum member's name, such as "DateAttribute", using
            // List.Contains, which compares strings exactly and case-sensitively.
            if (hiddenTypes == null || (hiddenTypes != null && !hiddenTypes.Contains(entityDataType.ToString())))
                return entityDataType;

            return EntityDataType.None;
        }

        #endregion
    }
}
