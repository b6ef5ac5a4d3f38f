/*
 * Turns a relational entity row into a catalog Entity object. Most fields are copied, but private
 * helpers derive the entity type, source type, display attribute, web administration flag, parent
 * entity, forms, creation mode and external block. They work from the row's integer type code,
 * which the nested EntityType enum names. Source type decides whether an external block exists,
 * and the parameter and stakeholder codes decide which optional parts are kept. No state is kept
 * between calls.
 */
using System;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.DA;

namespace Prirenor.Metadata.Adapter.MigratorForStudio.Entities.Mappers
{
    internal class EntityMapper : IMapper
    {
        /// <summary>
        /// Gives names to the integer Enttype codes stored in the relational row; the helpers
        /// compare the row against these values through casts, so the numbers matter.
        /// </summary>
        public enum EntityType
        {
            Application = 0,
            Master = 1,
            Parameter = 2,
            System = 3,
            StakeHolder = 4,
            Adhoc = 5
        }

        public Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter BuildCatalogObject(IRelationalObject relationalObject, CConfiguration configuration)
        {
            // The cast throws InvalidCastException for any other row type; the configuration
            // argument is not used.
            EntityRelational entityRelational = (EntityRelational)relationalObject;
            Metadata.Entities.Entity entity = new Metadata.Entities.Entity
            {
                DeployOnParent = entityRelational.DeployOnParentState,
                Id = entityRelational.Guident,
                CatalogName = entityRelational.Entname,
                MetadataState = entityRelational.DplyEnt,
                Source = entityRelational.Entsrc,
                SurrogateKey = entityRelational.Entsurrogatekey,
                Description = entityRelational.Entdescription,
                DisplayName = entityRelational.Entdisplayname,
                Logged = entityRelational.Entlogged,
                PrimaryKey = entityRelational.Pkname,
                FormsVersion = entityRelational.Formsversion,
                ExtendsFrom = entityRelational.Extendsfrom,
                EntityType = CalculateEntityType(entityRelational),
                SourceType = CalculateSourceType(entityRelational),
                DisplayAttribute = CalculateDisplayAttribute(entityRelational),
                WebAdministration = CalculateWebAdministration(entityRelational),
                ParentEntity = CalculateParentEntity(entityRelational),
                Forms = CalculateForms(entityRelational),
                CreationMode = CalculateCreationMode(entityRelational),
                BussinessKey = entityRelational.BussinessKeys,
                External = GetExternal(entityRelational),
            };

            return entity;
        }

        private Metadata.Entities.EntityExternal GetExternal(EntityRelational entityRelational)
        {
            // Reuses CalculateSourceType, so the external block exists exactly when SourceType is
            // not Internal, and the two fields always agree.
            if (CalculateSourceType(entityRelational) == Prirenor.Metadata.Entities.Enum.EntitySourceType.Internal)
            {
                return null;
            }
            // SourceFilter takes EntXML as it is, including null.
            return new Metadata.Entities.EntityExternal()
            {
                CacheTimeOut = entityRelational.EntSrcCacheTimeOut,
                Class = entityRelational.GuidClass,
                Source = entityRelational.EntExtSrc,
                GlobalTimeOut = entityRelational.EntSrcGlobalTimeOut,
                ReplicationConfig = entityRelational.GuidReplication,
                Provider = entityRelational.GuidProvider,
                EkTableName = entityRelational.EntEKSrc,
                SourceFilter = entityRelational.EntXML != null? entityRelational.EntXML : null,
                BussinessKey = entityRelational.EntityKeys
            };
        }

        private Prirenor.Metadata.Entities.Enum.EntityType CalculateEntityType(EntityRelational entityRelational)
        {
            Prirenor.Metadata.Entities.Enum.EntityType entityType;
            // Parameter rows are split by content type: 1 gives ParameterContent, and any other
            // value gives ParameterTranslations.
            if (entityRelational.Enttype == (int)EntityType.Parameter)
            {
                entityType = entityRelational.EntcontentType == 1 ?
                    Prirenor.Metadata.Entities.Enum.EntityType.ParameterContent :
                    Prirenor.Metadata.Entities.Enum.EntityType.ParameterTranslations;
                return entityType;
            }

            // Other codes are cast directly to the catalog enum without a check, so an unknown
            // code becomes an unnamed enum value rather than an error.
            entityType = (Prirenor.Metadata.Entities.Enum.EntityType)entityRelational.Enttype;
            return entityType;
        }

        private Prirenor.Metadata.Entities.Enum.EntitySourceType CalculateSourceType(EntityRelational entityRelational)
        {
            Prirenor.Metadata.Entities.Enum.EntitySourceType entitySourceType;
            // Only source type 3 can be non-internal. With it, Master or StakeHolder gives
            // External, Parameter gives Replication, and any other entity type stays Internal. For
            // example, Entsrctype 3 with Enttype 2 gives Replication, while Entsrctype 1 gives
            // Internal for every Enttype.
            if (entityRelational.Entsrctype == 3)
            {
                entitySourceType = entityRelational.Enttype == (int)EntityType.Master || entityRelational.Enttype == (int)EntityType.StakeHolder ? Prirenor.Metadata.Entities.Enum.EntitySourceType.External :
                    entityRelational.Enttype == (int)EntityType.Parameter ? Prirenor.Metadata.Entities.Enum.EntitySourceType.Replication : Prirenor.Metadata.Entities.Enum.EntitySourceType.Internal;
                return entitySourceType;
            }

            entitySourceType = Prirenor.Metadata.Entities.Enum.EntitySourceType.Internal;
            return entitySourceType;
        }

        private Guid? CalculateDisplayAttribute(EntityRelational entityRelational)
        {
            // Master entities get no display attribute, whatever the row holds.
            if (entityRelational.Enttype == (int)EntityType.Master)
            {
                return null;
            }

            return entityRelational.Displayattribute; ;
        }

        private bool? CalculateWebAdministration(EntityRelational entityRelational)
        {
            // Only parameter entities keep the administrable flag; every other type gets null.
            if (!IsParametricEntity(entityRelational))
            {
                return null;
            }
            return entityRelational.Entadministrable;
        }

        private bool IsParametricEntity(EntityRelational entityRelational)
        {
            return entityRelational.Enttype == (int)EntityType.Parameter;
        }

        private Guid? CalculateParentEntity(EntityRelational entityRelational)
        {
            // As with web administration, the parent entity is kept only for parameter entities.
            return IsParametricEntity(entityRelational) ? entityRelational.GuidParentEntity : null;
        }

        private bool IsStakeHolderEntity(EntityRelational entityRelational)
        {
            return entityRelational.Enttype == (int)EntityType.StakeHolder;
        }

        private Metadata.Entities.Form CalculateForms(EntityRelational entityRelational)
        {
            // Forms are built only for parameter or stakeholder entities with at least one form id
            // set. For example, a stakeholder with only IdEditForm gives a Form whose AddForm and
            // DisplayForm are null.
            if ((!IsParametricEntity(entityRelational) && !IsStakeHolderEntity(entityRelational)) || !FormHasSomeValueNotNull(entityRelational))
            {
                return null;
            }

            return new Metadata.Entities.Form()
            {
                AddForm = entityRelational.IdAddForm,
                EditForm = entityRelational.IdEditForm,
                DisplayForm = entityRelational.IdDisplayForm
            };
        }

        private bool FormHasSomeValueNotNull(EntityRelational entityRelational)
        {
            return entityRelational.IdEditForm.HasValue || entityRelational.IdAddForm.HasValue || entityRelational.IdDisplayForm.HasValue;
        }

        private Metadata.Entities.CreationMode CalculateCreationMode(EntityRelational entityRelational)
        {
            // Both type and value are required; if either is null, CreationMode is null.
            if (entityRelational.Creationmodetype == null || entityRelational.Creationmodevalue == null)
            {
                return null;
            }

            return new Metadata.Entities.CreationMode()
            {
                Type = CalculateCreationType(entityRelational.Creationmodetype),
                Value = entityRelational.Creationmodevalue.Value
            };
        }

        private Prirenor.Metadata.Entities.Enum.CreationModeType CalculateCreationType(string creationmodetype)
        {
            // The TryParse result is ignored, so a null or unknown name leaves the enum's zero
            // value; matching is case-sensitive.
            Enum.TryParse(creationmodetype, out Prirenor.Metadata.Entities.Enum.CreationModeType creationmodetypeResult);
            return creationmodetypeResult;
        }
    }

}
