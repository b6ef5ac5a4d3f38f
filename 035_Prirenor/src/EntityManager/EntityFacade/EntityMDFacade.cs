/*
 * Exposes entity metadata kept by CEntityManagerMD as business Entity objects and writes changes
 * back. Read paths fetch a CEntityMD, or a DataTable of entity rows, and map it through the
 * private Convert methods. UpdateEntity maps a business Entity onto the loaded CEntityMD and saves
 * it. Update(string) saves the changed metadata, attributes and facts inside a data-provider
 * transaction, then clears the entity caches and saves migrator metadata. DeleteFact removes an
 * unused fact from the database, from the entity's maps, from the caches and from the migrator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.PAL.Util;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Entities;
using Prirenor.DA;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Migrator;
using Prirenor.Metadata.ECM;
using Prirenor.UtilCommon;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.EntityFacade
{
    using Entity = Prirenor.BusinessEntities.Entities.Entity;
    /// <summary>
    /// Has no instance fields; each call goes straight to CEntityManagerMD's static members or to
    /// the metadata objects they return, so an instance carries no state between calls.
    /// </summary>
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class EntityMDFacade : IEntityMDFacade
    {
        /// <summary>
        /// Passes the fixed filter text "entType = 2" to GetAllEntitiesInfo and maps every returned
        /// row; the sibling methods differ only in the entType value, and GetAdministrableEntities
        /// also adds entAdministrable = 1.
        /// </summary>
        public List<Entity> GetAllParametricEntitiesInfo()
        {
            return ConvertDataTableToEntity(CEntityManagerMD.GetAllEntitiesInfo(string.Format("entType = {0}", 2)));
        }

        public List<Entity> GetAdministrableEntities()
        {
            return ConvertDataTableToEntity(CEntityManagerMD.GetAllEntitiesInfo(string.Format("entType = {0} AND entAdministrable = 1", 2)));
        }

        public List<Entity> GetAllMasterEntitiesInfo()
        {
            return ConvertDataTableToEntity(CEntityManagerMD.GetAllEntitiesInfo(string.Format("entType = {0}", 1)));
        }

        public List<Entity> GetAllApplicationEntitiesInfo()
        {
            return ConvertDataTableToEntity(CEntityManagerMD.GetAllEntitiesInfo(string.Format("entType = {0}", 0)));
        }

        public List<Entity> GetAllSystemEntitiesInfo()
        {
            return ConvertDataTableToEntity(CEntityManagerMD.GetAllEntitiesInfo(string.Format("entType = {0}", 3)));
        }

        public List<Entity> GetAllStakeHolderEntitiesInfo()
        {
            return ConvertDataTableToEntity(CEntityManagerMD.GetAllEntitiesInfo(string.Format("entType = {0}", 4)));
        }

        /// <summary>
        /// This function update the entity information
        /// </summary>
        /// <param name="entity"></param>
        /// <returns>True if the entity was update, otherwise false</returns>
        public bool UpdateEntity(Entity entity)
        {
            // Stays false when no entity with entity.Id exists, and in that case nothing is loaded
            // or written.
            var result = false;
            if (CEntityManagerMD.ExistsEntity(entity.Id))
            {
                var entityMD = CEntityManagerMD.GetEntityMD(entity.Id);
                // Copies only the non-empty business values onto the loaded metadata, then saves
                // through CEntityMD.Update directly rather than through the transactional
                // Update(string) in this class.
                ConvertBusinessEntityToCEntityMD(entityMD, entity);
                result = entityMD.Update();
            }

            return result;
        }

        /// <summary>
        /// TRUE if the entity cdoes exist, FALSE otherwise
        /// </summary>
        /// <param name="name">Entity name</param>
        public bool ExistsEntity(string name)
        {
            return CEntityManagerMD.ExistsEntity(name);
        }

        /// <summary>
        /// TRUE if the entityName table cdoes exist, FALSE otherwise
        /// </summary>
        /// <param name="name">Entity name</param>
        public bool ExistsTable(string name)
        {
            return CEntityManagerMD.ExistsTable(name);
        }

        /// <summary>
        /// TRUE if the entity name cdoes exist, FALSE otherwise
        /// </summary>
        /// <param name="name">Entity name</param>
        public bool ExistsEntityDisplayName(string name)
        {
            return CEntityManagerMD.ExistsEntityDisplayName(name);
        }

        public Entity GetEntity(int idEnt)
        {
            // The three GetEntity overloads differ only in the key used to load the CEntityMD, and
            // each one maps its attributes as well.
            var entity = CEntityManagerMD.GetEntityMD(idEnt);
            return ConvertCEntityMDToEntity(entity);
        }

        public Entity GetEntity(string entityName)
        {
            var entity = CEntityManagerMD.GetEntityMD(entityName);
            return ConvertCEntityMDToEntity(entity);
        }

        public Entity GetEntity(Guid idEnt)
        {
            var entity = CEntityManagerMD.GetEntityMD(idEnt);
            return ConvertCEntityMDToEntity(entity);
        }

        /// <summary>
        /// Updates all changes made in the entity include related entities such as attributes and facts
        /// </summary>
        /// <param name="entityName">Name of the entity to be updated</param>
        public bool Update(string entityName)
        {
            // The metadata is loaded before the provider is opened; once created, the provider is
            // disposed in the finally block on every path.
            var entityMD = CEntityManagerMD.GetEntityMD(entityName);
            IDataProvider data = null;
            try
            {
                // Create connection
                data = CDataServiceFactory.getDatabaseFactory().createDataProvider(Prirenor.DA.CConfiguration.DefaultConfiguration);

                //Verify transaction state
                var connectionOpen = data.InTransaction;

                // When the entity reports no changes, nothing is written and false is returned.
                if (entityMD.IsChanged())
                {
                    //Begin transaction
                    if (!connectionOpen)
                    {
                        // Begins a transaction only when none was already open, and the Commit
                        // below is gated by the same flag, so an enclosing transaction keeps
                        // control of the commit.
                        data.BeginTransaction();
                    }

                    // Becomes true when the metadata row is saved or when any child update reports
                    // a change; for example, unchanged metadata plus a changed attribute still
                    // returns true.
                    var result = false;

                    //Insert / Update entity information into database
                    if (entityMD.UpdateMetadata())
                    {
                        // Remove entity cache information
                        Cache.CCacheManager.NotRemovableCache.Remove("EE", entityMD.m_idEntity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        // Clears the "EE" entry keyed by the entity id, formatted with the
                        // invariant culture so the key text does not vary by culture, and the
                        // "EAM" entry under "*".
                        Cache.CCacheManager.NotRemovableCache.Remove("EAM", "*");
                        result = true;
                    }

                    // Each update is a separate statement, so all three always run; folding them
                    // into one || expression would skip the later updates once an earlier one
                    // returned true.
                    var advancedUpdated = entityMD.UpdateAdvanced();
                    var attribUpdated = entityMD.UpdateAttributes();
                    var factUpdated = entityMD.UpdateFacts();

                    // Copies the current name, source, source type, type, surrogate key and key
                    // source into the old-value slots after the saves above have run.
                    entityMD.SetOldName(entityMD.m_sName);
                    entityMD.SetOldSource(entityMD.m_sSource);
                    entityMD.SetOldSourceType(entityMD.m_eSourceType);
                    entityMD.SetOldType(entityMD.m_eType);
                    entityMD.SetOldSurrogateKey(entityMD.m_sSurrogateKey);
                    entityMD.SetOldEntityKeySource(entityMD.m_sEntityKeySource);

                    // Remove entity cache information
                    if (advancedUpdated || attribUpdated || factUpdated)
                    {
                        // Repeated here because the metadata save may return false while a child
                        // update succeeds.
                        Cache.CCacheManager.NotRemovableCache.Remove("EE", entityMD.m_idEntity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        Cache.CCacheManager.NotRemovableCache.Remove("EAM", "*");
                        result = true;
                    }

                    // Update migrator metadata
                    IMigratorServices migratorService = ServiceLocator.GlobalLazyComponentForLegacyCode<IMigratorServices>.Service;
                    // Runs inside the try and before Commit, so a failed cast to IMigratorObject
                    // or a failing Save goes to the catch block, which rolls back before anything
                    // is committed.
                    migratorService.Save((IMigratorObject)entityMD.GetRelationalObject());

                    //Commit transaction
                    if (!connectionOpen)
                    {
                        data.Commit();
                    }

                    return result;
                }

                return false;
            }
            catch (Exception ex)
            {
                //Rollback transaction
                data.Rollback(true);
                // Any failure is rethrown as a plain Exception with the same message, and the
                // original is kept as the inner exception.
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                if (data != null)
                {
                    data.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes a fact if it is not used by another entity
        /// </summary>
        /// <param name="entityName">Entity name from which you want to delete a fact</param>
        /// <param name="idFact">Id of the fact that will be deleted</param>
        /// <returns>Result of the delete action</returns>
        public bool DeleteFact(string entityName, int idFact)
        {
            // An empty fact name makes InternalDeleteFact find the fact by idFact alone.
            return InternalDeleteFact(entityName, string.Empty, idFact);
        }

        /// <summary>
        /// Builds one Entity per row by column name. A missing column, or DBNull in a column passed
        /// to Convert.ToInt32, throws, and guidEnt must parse or Guid.Parse throws FormatException.
        /// </summary>
        private static List<Entity> ConvertDataTableToEntity(DataTable data)
        {
            var list = new List<Entity>();
            foreach (DataRow row in data.Rows)
            {
                var entity = new Entity
                {
                    Id = Convert.ToInt32(row["idEnt"]),
                    Name = row["entName"].ToString(),
                    DisplayName = row["entDisplayName"].ToString(),
                    Description = row["entDescription"].ToString(),
                    Type = Convert.ToInt32(row["entType"]),
                    Source = row["entSrc"].ToString(),
                    Guid = Guid.Parse(row["guidEnt"].ToString()),
                    ContentType = Convert.ToInt32(row["entContentType"]),
                    DeploymentState = (MetadataState)Convert.ToInt32(row["dplyEnt"]),
                };

                // When idParentEnt is DBNull, IdParentEntity keeps its initial value instead of
                // being converted.
                if (row["idParentEnt"] != DBNull.Value)
                {
                    entity.IdParentEntity = Convert.ToInt32(row["idParentEnt"]);
                }

                entity.IdEditForm = UtilCommons.NullToGuid(row["idEditForm"], Guid.Empty);
                entity.IdAddForm = UtilCommons.NullToGuid(row["idAddForm"], Guid.Empty);
                entity.IdDisplayForm = UtilCommons.NullToGuid(row["idDisplayForm"], Guid.Empty);
                list.Add(entity);
            }

            return list;
        }

        /// <summary>
        /// The Guid string must be in a form the Guid(string) constructor accepts, or it throws
        /// FormatException; the attribute list is built from the entity's Attributes table by the
        /// overload below.
        /// </summary>
        private Entity ConvertCEntityMDToEntity(CEntityMD entity)
        {
            return new Entity
            {
                Id = entity.Id,
                Name = entity.Name,
                DisplayName = entity.DisplayName,
                Description = entity.Description,
                Type = ConvertUtil.parseInt(entity.Type),
                Source = entity.Source,
                SourceType = ConvertUtil.parseInt(entity.SourceType),
                ContentType = ConvertUtil.parseInt(entity.ContentType),
                IdParentEntity = entity.IdParentEntity,
                DisplayAttribute = entity.DisplayAttrib,
                Guid = new Guid(entity.Guid),
                SurrogateKey = entity.m_sSurrogateKey,
                Extend = entity.Extend,
                Attributes = ConvertCAttributeMDToAttribute(entity.Attributes)
            };
        }

        /// <summary>
        /// Maps each CAttributeMD in the table's Values to a business Attribute, in the table's
        /// enumeration order; an empty table gives an empty list.
        /// </summary>
        private List<Prirenor.BusinessEntities.Entities.Attribute> ConvertCAttributeMDToAttribute(CAttributesMDHashTable attributesMDHashTable)
        {
            var list = new List<Prirenor.BusinessEntities.Entities.Attribute>();
            foreach (CAttributeMD attribute in attributesMDHashTable.Values)
            {
                var attributeBusiness = new Prirenor.BusinessEntities.Entities.Attribute();
                attributeBusiness.Id = attribute.Id;
                attributeBusiness.Name = attribute.Name;
                attributeBusiness.DisplayName = attribute.DisplayName;
                attributeBusiness.Description = attribute.Description;
                attributeBusiness.HelpText = attribute.HelpText;
                attributeBusiness.Type = attribute.Type;
                attributeBusiness.AttributeType = attribute.AttributeType.AttributeType;
                attributeBusiness.Source = attribute.Source;
                attributeBusiness.IdEntity = attribute.IdEntity;
                attributeBusiness.IdRelatedEntity = attribute.IdRelatedEntity;
                attributeBusiness.Guid = attribute.GuidAttrib;
                attributeBusiness.ExtendedSource = attribute.ExternalSource;
                attributeBusiness.ExcludedExtendedSrc = attribute.ExcludeFromExternalSource ? 1 : 0;
                attributeBusiness.AutoExtendSource = attribute.AutoFillFromExternalSource ? 1 : 0;
                attributeBusiness.DisplayOrder = attribute.DisplayOrder;
                attributeBusiness.DeploymentState = (Prirenor.BusinessEntities.MetadataState)attribute.MtdState;
                // A null default stays null, and any other default is stored as its ToString text.
                attributeBusiness.DefaultValue = attribute.DefaultValue != null ? attribute.DefaultValue.ToString() : null;
                attributeBusiness.IdContentType = attribute.IdContentType;

                list.Add(attributeBusiness);
            }

            return list;
        }

        /// <summary>
        /// Applies only values that carry content, so an empty or null string in the business
        /// Entity leaves the stored value untouched; Type, SourceType, ContentType and Extend are
        /// never copied.
        /// </summary>
        private void ConvertBusinessEntityToCEntityMD(CEntityMD entityMD, Entity entity)
        {
            if (!string.IsNullOrEmpty(entity.Name))
            {
                entityMD.Name = entity.Name;
            }

            if (!string.IsNullOrEmpty(entity.DisplayName))
            {
                entityMD.DisplayName = entity.DisplayName;
            }

            if (!string.IsNullOrEmpty(entity.Description))
            {
                entityMD.Description = entity.Description;
            }

            if (!string.IsNullOrEmpty(entity.Source))
            {
                entityMD.Source = entity.Source;
            }

            // This is a lifted comparison: a null, zero or negative IdParentEntity yields false,
            // so .Value is read only when a positive id exists.
            if (entity.IdParentEntity > 0)
            {
                entityMD.IdParentEntity = entity.IdParentEntity.Value;
            }

            if (!string.IsNullOrEmpty(entity.DisplayAttribute))
            {
                entityMD.DisplayAttrib = entity.DisplayAttribute;
            }

            if (!string.IsNullOrEmpty(entity.Guid.ToString()))
            {
                entityMD.Guid = entity.Guid.ToString();
            }

            if (!string.IsNullOrEmpty(entity.SurrogateKey))
            {
                entityMD.m_sSurrogateKey = entity.SurrogateKey;
            }
        }

        /// <summary>
        /// Deletes a fact if it is not used by another entity
        /// </summary>
        /// <param name="entityName">Entity name from which you want to delete a fact</param>
        /// <param name="factName">Fact name from which you want to delete a fact. This param has more priority than idFact</param>
        /// <param name="idFact">Fact identifier from which you want to delete a. This param has less priority than factName</param>
        /// <returns>Result of the delete action</returns>
        private bool InternalDeleteFact(string entityName, string factName, int idFact)
        {
            //Delete result determiner
            var bDeleted = false;

            //validate that entity exists
            var entityMd = CEntityManagerMD.GetEntityMD(entityName);

            //Load facts metadata activation
            if (!entityMd.AreFactsLoaded())
            {
                // Facts are loaded on demand so that the m_htFacts and m_htFactsID lookups below
                // have entries to search.
                entityMd.GetFactsMetadata();
            }

            int factID;
            string factName1;
            CFactMD factMd;
            try
            {
                // The id comes from the by-name map when factName is non-empty, and from idFact
                // otherwise; the name comes from the by-id map whenever idFact > 0. Example:
                // DeleteFact(e, 7) passes an empty name, so factID = 7 and factName1 is the name
                // of fact 7.
                factID = factName.Length > 0 ? entityMd.m_htFacts[factName].Id : idFact;
                factName1 = idFact > 0 ? entityMd.m_htFactsID[idFact].Name : factName;
            }
            catch (NullReferenceException _exception)
            {
                // A lookup that yields null makes the .Id or .Name access throw
                // NullReferenceException; it is rethrown as a CEntityManagerException with the
                // EntityMDFactNotFound code.
                throw new PrireNor.Defs.CEntityManagerException(PrireNor.Defs.BaseApplicationException.ENumberError.EntityMDFactNotFound, CResources.GetResourceString("CEntityMD_FactNotFound", "CEntityMD - Fact not found."), _exception);
            }

            // The entry is taken from the by-name map using the resolved name, so both the id path
            // and the name path end at the same fact.
            factMd = entityMd.m_htFacts[factName1];

            //Verify Used flag
            if (!factMd.IsUsed())
            {
                // An unused fact is reset to Single_Single and saved, and only then is its
                // metadata row deleted; a used fact is left in place and false is returned.
                factMd.RelationType = FactRelationType.Single_Single;
                factMd.Update();
                // bDeleted holds the data layer's result, but the removals, cache clearing and
                // migrator delete below run whatever that result is.
                bDeleted = entityMd.GetFactDA().DeleteFactMetadata(factID);

                //Dispose this metadata
                factMd.Dispose();

                //Delete from Entity collection by name
                entityMd.m_htFacts.InternalRemove(factName1);

                //Delete from Entity collection by id
                entityMd.m_htFactsID.InternalRemove(factID);

                // Remove entity cache information
                Cache.CCacheManager.NotRemovableCache.Remove("EE", entityMd.m_idEntity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                Cache.CCacheManager.NotRemovableCache.Remove("EAM", "*");

                // Remove migrator metadata
                IMigratorServices migratorService = ServiceLocator.GlobalLazyComponentForLegacyCode<IMigratorServices>.Service;
                // The migrator record is deleted by the fact's Guid as the last step, after the
                // database row and both map entries are gone.
                migratorService.Delete(factMd.GuidFact);
            }

            return bDeleted;
        }
    }
}
