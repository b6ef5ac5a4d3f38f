/*
 * Converts metadata objects into the relational records of the migrator's Relational namespace:
 * one entity, attribute or fact in, one record out. Each public builder copies scalar fields
 * directly and hands the derived ones to private helpers, which resolve related-object guids,
 * business keys, localizable flags and deploy-on-parent flags. Optional values are stored as null
 * when the source is an empty string or Guid.Empty. The helpers keep no state, so the builders can
 * be called in any order. String guids are parsed with new Guid(string), which throws
 * FormatException on a malformed value.
 */
using System;
using System.Collections.Generic;

using PrireNor.EntityManager.MD;
using Prirenor.Interfaces.Entities;

namespace PrireNor.EntityManager.MD.Migrator
{
    /// <summary>
    /// With no access modifier the class is internal to its assembly, and every member is static.
    /// </summary>
    class MigratorUtil
    {
        /// <summary>
        /// Builds the entity record in two stages: an object initializer for the core fields, then
        /// one assignment per remaining column. Convert.ToInt16 throws OverflowException if a
        /// content type, type or source type value falls outside the short range, instead of
        /// wrapping it.
        /// </summary>
        public static Prirenor.Metadata.Adapter.Migrator.Entities.Relational.EntityRelational GetEntityRelational(CEntityMD entityMD)
        {
            var entityRelational = new Prirenor.Metadata.Adapter.Migrator.Entities.Relational.EntityRelational()
            {
                Entdisplayattrib = entityMD.DisplayAttrib,
                Entname = entityMD.Name,
                Guident = new Guid(entityMD.Guid),
                DplyEnt = entityMD.DplyEnt,
                EntcontentType = Convert.ToInt16(entityMD.ContentType),
                Enttype = Convert.ToInt16(entityMD.Type),
                Entsrctype = Convert.ToInt16(entityMD.SourceType),
                Entsrc = entityMD.Source,
                Entsurrogatekey = entityMD.SurrogateKey
            };

            // An empty description becomes null, so "" and a missing description end up stored the
            // same way.
            entityRelational.Entdescription = string.IsNullOrEmpty(entityMD.Description) ? null : entityMD.Description;
            entityRelational.Entdisplayname = entityMD.DisplayName;
            entityRelational.Entlogged = entityMD.Logged;
            entityRelational.Pkname = entityMD.PkName;
            // The display attribute is stored by guid; the helper returns null when the name is
            // empty or does not match any attribute of the entity.
            entityRelational.Displayattribute = GetDisplayAttributeGuid(entityMD);
            entityRelational.Entadministrable = entityMD.Administrable;
            //Entities, Parent Entity
            entityRelational.GuidParentEntity = GetParentEntityGuid(entityMD);
            entityRelational.Formsversion = entityMD.FormsVersion;
            //Entities, Add Form Id
            entityRelational.IdAddForm = entityMD.IdAddForm.Equals(Guid.Empty) ? (Guid?)null : entityMD.IdAddForm;
            //Entities, Edit Form Id
            entityRelational.IdEditForm = entityMD.IdEditForm.Equals(Guid.Empty) ? (Guid?)null : entityMD.IdEditForm;
            //Entities, Display Form Id
            entityRelational.IdDisplayForm = entityMD.IdDisplayForm.Equals(Guid.Empty) ? (Guid?)null : entityMD.IdDisplayForm;
            // A guid is only produced when Extend is greater than zero; otherwise the column is
            // null.
            entityRelational.Extendsfrom = GetExtendEntityGuid(entityMD);
            //Entities, Creation Mode Type
            entityRelational.Creationmodetype = string.Empty;
            // Together with the empty creation mode type just above, these are constants: nothing
            // from entityMD feeds either creation mode column.
            entityRelational.Creationmodevalue = null;
            //Entities, Business Key
            entityRelational.BussinessKeys = GetBusinessKeys(entityMD);
            entityRelational.EntSrcCacheTimeOut = entityMD.InstanceCacheTimeOut;
            entityRelational.GuidClass = entityMD.GuidAssemblyClass;
            entityRelational.EntExtSrc = string.IsNullOrEmpty(entityMD.ExternalSource) ? null : entityMD.ExternalSource;
            entityRelational.EntSrcGlobalTimeOut = entityMD.GlobalCacheTimeOut;
            // Same rule as the form ids above: Guid.Empty is turned into null so the column reads
            // as unset.
            entityRelational.GuidReplication = entityMD.GuidSrcReplication.Equals(Guid.Empty) ? (Guid?)null : entityMD.GuidSrcReplication;
            entityRelational.GuidProvider = entityMD.GuidProvider;
            entityRelational.EntEKSrc = entityMD.EntityKeySource;
            entityRelational.EntXML = entityMD.GetExternalSourceFilterEncoded();
            // The entity's own deploy-on-parent flag is copied unchanged; attributes use a
            // different rule.
            entityRelational.DeployOnParentState = GetDeployOnParentStateForEntity(entityMD);

            return entityRelational;
        }

        /// <summary>
        /// Preconditions: ContainingEntity and DefaultValue must be non-null, since
        /// ContainingEntity.Guid is read and DefaultValue.ToString() is called twice. Booleans for
        /// external source handling are written as short 1 or 0, and DataType is the database type
        /// name from CDAUtil.GetDBType upper-cased.
        /// </summary>
        public static Prirenor.Metadata.Adapter.Migrator.Entities.Relational.AttribRelational GetAttribRelational(CAttributeMD attribMD)
        {
            return new Prirenor.Metadata.Adapter.Migrator.Entities.Relational.AttribRelational()
            {
                GuidObjectParent = new Guid(attribMD.ContainingEntity.Guid),
                AttribName = attribMD.Name,
                GuidAttrib = attribMD.GuidAttrib,
                AttribType = Convert.ToInt16(attribMD.Type),
                AttribAttributeType = Convert.ToInt16(attribMD.AttributeType.AttributeType),
                DataType = Prirenor.DA.CDAUtil.GetDBType(attribMD.Type).ToUpper(),
                AttribSRC = attribMD.Source,
                AttribDisplayName = attribMD.DisplayName,
                AttribDescription = string.IsNullOrEmpty(attribMD.Description) ? null : attribMD.Description,
                AttribHelpText = attribMD.HelpText,
                AttribDisplayOrder = attribMD.DisplayOrder,
                RelatedEntity = attribMD.RelatedEntity == null ? (Guid?)null : new Guid(attribMD.RelatedEntity.Guid),
                AttribSize = attribMD.MaxLength,
                DefaultValue = string.IsNullOrEmpty(attribMD.DefaultValue.ToString()) ? null : attribMD.DefaultValue.ToString(),
                NumericPrecision = attribMD.NumericPrecision,
                NumericScale = attribMD.NumericScale,
                DplyAttrib = Convert.ToInt16(attribMD.MtdState),
                Automapped = attribMD.Automapped,
                IdContentType = GetGuidContentType(attribMD),
                Localizable = GetLocalizableValue(attribMD),
                IdEnt = attribMD.IdEntity,
                IdEntRelated = attribMD.IdRelatedEntity,
                AttribExtSrc = string.IsNullOrEmpty(attribMD.ExternalSource) ? null : attribMD.ExternalSource,
                AttribExclExtSrc = attribMD.ExcludeFromExternalSource ? (short)1 : (short)0,
                AttribAutoExtSrc = attribMD.AutoFillFromExternalSource ? (short)1 : (short)0,
                DeployOnParentState = GetDeployOnParentStateForAttrib(attribMD)
            };
        }

        /// <summary>
        /// Both LeftEntity and RightEntity must be set, since both guids are parsed. The source
        /// attribute guids are resolved before the record is built.
        /// </summary>
        public static Prirenor.Metadata.Adapter.Migrator.Entities.Relational.FactRelational GetFactRelational(CFactMD factMD)
        {
            /// 1=> CFactMD.RELATION_TYPE_1M
            /// 2=> CFactMD.RELATION_TYPE_MM
            /// 3=> CFactMD.RELATION_TYPE_11
            /// 4=> CFactMD.RELATION_TYPE_IND
            /// 5=> CFactMD.RELATION_TYPE_INHE
            Guid? attributeSourceSingleRight = null;
            // Both guids start as null and stay null for any relation type other than
            // Single_Single and Single_Multiple.
            Guid? attributeSourceSingleLeft = null;

            // Passed by ref so the helper can fill either or both guids in place.
            FindRelationType(factMD, ref attributeSourceSingleRight, ref attributeSourceSingleLeft);

            var transfactMD = new Prirenor.Metadata.Adapter.Migrator.Entities.Relational.FactRelational()
            {
                FactName = factMD.Name,
                GuidFact = factMD.GuidFact,
                GuidLeftEntity = new Guid(factMD.LeftEntity.Guid),
                FactDisplayName = factMD.DisplayName,
                IdFactRelationType = Convert.ToInt16(factMD.RelationType),
                FactSrc = factMD.Source,
                AttribSrc = attributeSourceSingleRight,
                AttribSrcSingleLeft = attributeSourceSingleLeft,
                FactLogged = factMD.IsMMFactLogEnabled,
                Bidirectional = factMD.IsMxMBidirectional,
                FactDisplayOrder = factMD.DisplayOrder,
                IsVisible = factMD.IsVisible,
                GuidRightEntity = new Guid(factMD.RightEntity.Guid),
                GuidParentRelational = factMD.ParentFact == null ? (Guid?)null : factMD.ParentFact.GuidFact,
                DplyFact = Convert.ToInt16(factMD.MtdState),
                Automapped = factMD.Automapped
            };
            return transfactMD;
        }

        /// <summary>
        /// For Single_Single the lookup is crossed: each side stores the attribute named after the
        /// other side's surrogate key. For example, if the left key is IdA and the right key is
        /// IdB, the right guid comes from RightEntity.Attributes["IdA"]. For Single_Multiple only
        /// the right guid is set, from the right attribute named by the fact's Source.
        /// </summary>
        private static void FindRelationType(CFactMD factMD, ref Guid? guidRelationRightEntity, ref Guid? guidRelationLeftEntity)
        {
            if (factMD.RelationType == Prirenor.BusinessEntities.Entities.FactRelationType.Single_Single)
            {
                string keyRight = factMD.RightEntity.SurrogateKey;
                string keyLeft = factMD.LeftEntity.SurrogateKey;
                guidRelationRightEntity = factMD.RightEntity.Attributes[keyLeft].GuidAttrib;
                guidRelationLeftEntity = factMD.LeftEntity.Attributes[keyRight].GuidAttrib;
            }
            else if (factMD.RelationType == Prirenor.BusinessEntities.Entities.FactRelationType.Single_Multiple)
            {
                guidRelationRightEntity = factMD.RightEntity.Attributes[factMD.Source].GuidAttrib;
            }
        }

        /// <summary>
        /// Keeps the order of the attributes it receives; an empty array gives an empty list.
        /// </summary>
        private static IList<Guid?> GetBusinessKeys(CEntityMD entityMD)
        {
            var businessKeyAttribList = new List<Guid?>();
            foreach (CAttributeMD item in GetBusinessKeysAttributes(entityMD))
            {
                //Entities, Business Key
                businessKeyAttribList.Add(item.GuidAttrib);
            }
            return businessKeyAttribList;
        }

        /// <summary>
        /// Replicated entities and external-source entities use their key attributes as business
        /// keys; all other entities use their declared business key attributes.
        /// </summary>
        private static CAttributeMD[] GetBusinessKeysAttributes(CEntityMD entityMD)
        {
            //It is a replicated entity or an external source entity?
            if (entityMD.EntReplicated || entityMD.SourceType == PrireNor.Defs.EntitySourceType.ExternalSource)
            {
                return entityMD.KeyAttributes;
            }
            return entityMD.BizKeyAttributes;
        }

        private static Guid? GetExtendEntityGuid(CEntityMD entityMD)
        {
            Guid? result = null;
            if (entityMD.Extend > 0)
            {
                // Only reached when Extend is positive, so ExtendedEntity is read only when an
                // extension is declared.
                result = new Guid(entityMD.ExtendedEntity.Guid);
            }
            return result;
        }

        private static Guid? GetParentEntityGuid(CEntityMD entityMD)
        {
            // Zero or negative IdParentEntity means no parent, and the result stays null.
            Guid? result = null;
            if (entityMD.IdParentEntity > 0)
            {
                result = new Guid(entityMD.ParentEntity.Guid);
            }
            return result;
        }

        private static Guid? GetDisplayAttributeGuid(CEntityMD entityMD)
        {
            Guid? result = null;
            // The empty check runs first, so Contains and the indexer are never called with a null
            // or empty name.
            if (!string.IsNullOrEmpty(entityMD.DisplayAttrib) && entityMD.Attributes.Contains(entityMD.DisplayAttrib))
            {
                result = entityMD.Attributes[entityMD.DisplayAttrib].GuidAttrib;
            }
            return result;
        }

        private static bool GetDeployOnParentStateForEntity(CEntityMD entityMD)
        {
            return entityMD.ForceDeployOnParent;
        }

        private static bool GetDeployOnParentStateForAttrib(CAttributeMD cAttributeMD)
        {
            // Compares underlying int values, so the attribute's type enum only has to agree
            // numerically with Prirenor.DA.Defs.EAttributeType. ID_ENT attributes and attributes
            // of Solution entities always deploy with the parent, whatever the entity flag says.
            if ((int)cAttributeMD.AttributeType.AttributeType == (int)Prirenor.DA.Defs.EAttributeType.ID_ENT || cAttributeMD.ContainingEntity.Type == EntityType.Solution)
            {
                return true;
            }
            else
            {
                return cAttributeMD.ContainingEntity.ForceDeployOnParent;
            }
        }

        /// <summary>
        /// Return localizable value when is Workflow or Solution
        /// </summary>
        /// <param name="attribMD"></param>
        /// <returns></returns>
        private static bool? GetLocalizableValue(CAttributeMD attribMD)
        {
            // For any other entity type the result is null rather than false, so the column is
            // left unset.
            if (EntityType.Workflow.Equals(attribMD.ContainingEntity.Type) ||
                EntityType.Solution.Equals(attribMD.ContainingEntity.Type))
            {
                return attribMD.Localizable;
            }
            return null;
        }

        /// <summary>
        /// Returns the guid content type associated to the attribute.
        /// </summary>
        /// <param name="attribMD"></param>
        /// <returns></returns>
        private static Guid? GetGuidContentType(CAttributeMD attribMD)
        {
            // A non-null ECMAttribData that is not a MetadataObjectAdapter makes the cast throw
            // InvalidCastException.
            return attribMD.ECMAttribData == null ? null : ((Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter)attribMD.ECMAttribData).Id;
        }
    }
}
