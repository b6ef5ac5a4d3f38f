using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs;
using LocalizationResourceValueDepSurKeyItem = PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem;

using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.Validations;
using PrireNor.PL.Entities.Validations.Advise;

namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.ManagerVO
{
    /// <summary>
    /// Auto generated Managervo for localizationResurce Value dependent surrogated
    /// </summary>
    public class LocalizationResourceValueDepSurKeyManagerVO : IValueObjectManager<
        LocalizationResourceValue, LocalizationResourceValueDepSurKeyVO, int>
    {
        /// <summary>
        /// First value that is stored as a simple string value instead of a system entity.
        /// </summary>
        private const int StringValueFirstId = 10000;

        /// <summary>
        /// Content type of metadata entities.
        /// </summary>
        private const int MetadataContentType = 1;

        /// <summary>
        /// Serialize from bussiness entity to value object. 
        /// The logical vos mus enhmance this to return just the vo.
        /// </summary>
        /// <param name="businessEntity">Old Bussines entity</param>
        /// <param name="valueLob">Value to be deserialized</param>
        /// <param name="persistenceManager">Persistence manager</param>
        /// <param name="errorList">Error list</param>
        /// <returns>a instance of T</returns>
        public LocalizationResourceValueDepSurKeyVO Deserialize(
            LocalizationResourceValue businessEntity, int valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // Values below 10000 are keys of records in the system table named by the resource's
            // metadata; 10000 and above are kept as plain numbers. For example 42 is looked up as
            // a record key, while 10000 becomes a StringSimple holding 10000.
            if (valueLob < StringValueFirstId)
            {
                // The table name is quoted into the filter text, so each single quote is doubled
                // to keep it inside the string literal. A null name becomes an empty filter value
                // rather than throwing.
                IEnumerable<Entity> getEntitiesQuery = persistenceManager.Query<Entity>("entName = '" + (businessEntity.LgMetadata.IdPrirenorTable.TableName ?? string.Empty).Replace("'", "''") + "'");
                // When no entity matches the table name, nothing is reported to the error list and
                // the method falls through to return null.
                if (getEntitiesQuery.Count() > 0)
                {
                    // Only the first match is used; any further entities with the same name are
                    // ignored.
                    Entity initialEntity = getEntitiesQuery.ElementAt(0);

                    // ReturnCorrespondentSystemEntity checks this again and reports an error, but
                    // here a non-metadata entity just yields null with no error.
                    if (initialEntity.ContentType == MetadataContentType)
                    {
                        ILocalizationResourceValueDepSurKeyItem localizationResourceValueDepSurKeyItem;
                        // The number is passed on as text because the persistence Load call takes
                        // the key as a string.
                        localizationResourceValueDepSurKeyItem =
                            ReturnCorrespondentSystemEntity(initialEntity, persistenceManager, valueLob.ToString(), errorList);

                        // The value object is built even when the lookup failed, so it can wrap a
                        // null item. Callers must check the error list, not only the returned
                        // object.
                        LocalizationResourceValueDepSurKeyVO localizationResourceValueDepSurcKeyVo =
                            new LocalizationResourceValueDepSurKeyVO(localizationResourceValueDepSurKeyItem);

                        return localizationResourceValueDepSurcKeyVo;
                    }
                }
            }
            else
            {
                // String Simple does not need more RELATIONs
                ILocalizationResourceValueDepSurKeyItem localizationResourceValueDepSurKeyItem;
                localizationResourceValueDepSurKeyItem =
                    new LocalizationResourceValueDepSurKeyItem.StringSimple(valueLob);

                LocalizationResourceValueDepSurKeyVO resourceValueDepSurcKeyVo =
                    new LocalizationResourceValueDepSurKeyVO(localizationResourceValueDepSurKeyItem);

                return resourceValueDepSurcKeyVo;
            }

            // Reached when the value is below 10000 and the entity was not found or is not
            // metadata.
            return null;
        }

        /// <summary>
        /// Serialize a value object to a serialized format. 
        /// </summary>
        /// <param name="valueObject">Value object to serialize</param>
        /// <returns>a instance of T</returns>
        public int Serialize(LocalizationResourceValueDepSurKeyVO valueObject)
        {
            // This is the reverse of Deserialize. It returns the item's key or plain number, and
            // throws if the value object holds a null item.
            return valueObject.LocalizationResourceValue.Value;
        }

        /// <summary>
        /// Tell if the current entity is a system table
        /// </summary>
        /// <param name="table">Prirenor Table</param>
        /// <param name="listPrirenorTables">List of tables of the system</param>
        /// <param name="valueLob">Value to be lobed</param>
        /// <returns>If the current entity is a system table</returns>
        private static bool TableIsSystemTable
            (out PrireNorTable table, IEnumerable<PrireNorTable> listPrirenorTables, int valueLob)
        {
            // The out parameter has to be set on every path, so it starts as null for the no-match
            // case.
            table = null;

            foreach (var prirenorTable in listPrirenorTables)
            {
                // The first table whose Id equals the value wins, so with duplicate Ids the later
                // ones are never returned.
                if (prirenorTable.Id == valueLob)
                {
                    table = prirenorTable;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the correct System Entity based on the ClassType of the current Entity
        /// </summary>
        /// <param name="entity">Entity to be analized</param>
        /// <param name="persistenceManager">Persistence Manager</param>
        /// <param name="valueLob">String ID</param>
        /// <param name="errorList">Error list</param>
        /// <returns>PrireNor Entity</returns>
        private static ILocalizationResourceValueDepSurKeyItem ReturnCorrespondentSystemEntity(Entity entity,
            IPersistenceManager persistenceManager, string valueLob, AdviseDictionary errorList)
        {
            // Only metadata entities map to a system table. Any other kind is reported with its
            // source name and the value.
            if (entity.ContentType != MetadataContentType)
            {
                errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.LocalizationResourceValueManager_EntityNotMetadata, entity.Source, valueLob)));
                return null;
            }

            // The match on the source name is exact and case-sensitive. A new table needs its own
            // case here and an item class with a constructor that takes that entity.
            switch (entity.Source)
            {
                case "AREA":
                    return GetSystemEntity<Area, LocalizationResourceValueDepSurKeyItem.AreaItem>
                                (persistenceManager, valueLob, errorList,
                                string.Format(PrirenorObjectsErrorMessages.LocalizationResourceValueManager_AreaNotFoundError, valueLob));

                case "LOCATION":
                    return GetSystemEntity<Location, LocalizationResourceValueDepSurKeyItem.LocationItem>
                                (persistenceManager, valueLob, errorList,
                                string.Format(PrirenorObjectsErrorMessages.LocalizationResourceValueManager_LocationNotFoundError, valueLob));
                
                case "ORGPOSITION":
                    return GetSystemEntity<OrganizationPosition, LocalizationResourceValueDepSurKeyItem.OrgPositionItem>
                                (persistenceManager, valueLob, errorList,
                                string.Format(PrirenorObjectsErrorMessages.LocalizationResourceValueManager_OrgPositionNotFoundError, valueLob));

                case "ROLE":
                    return GetSystemEntity<Role, LocalizationResourceValueDepSurKeyItem.RolItem>
                                (persistenceManager, valueLob, errorList,
                                string.Format(PrirenorObjectsErrorMessages.LocalizationResourceValueManager_RoleNotFoundError, valueLob));

                case "WFUSER":
                    return GetSystemEntity<Organizations.Data.User, LocalizationResourceValueDepSurKeyItem.WfUserItem>
                                (persistenceManager, valueLob, errorList,
                                string.Format(PrirenorObjectsErrorMessages.LocalizationResourceValueManager_WfUserNotFoundError, valueLob));

                case "BATIMEZONE":
                    return GetSystemEntity<Organizations.TimeZone, LocalizationResourceValueDepSurKeyItem.BaTimeZoneItem>
                                (persistenceManager, valueLob, errorList,
                                string.Format(PrirenorObjectsErrorMessages.LocalizationResourceValueManager_TimeZoneNotFoundError, valueLob));

                case "LGLANGUAGE":
                    return GetSystemEntity<LocalizationLanguage, LocalizationResourceValueDepSurKeyItem.LanguageItem>
                                (persistenceManager, valueLob, errorList,
                                string.Format(PrirenorObjectsErrorMessages.LocalizationResourceValueManager_LanguageNotFoundError, valueLob));

                case "ORG":
                    return GetSystemEntity<Organization, LocalizationResourceValueDepSurKeyItem.OrgItem>
                                (persistenceManager, valueLob, errorList,
                                string.Format(PrirenorObjectsErrorMessages.LocalizationResourceValueManager_OrganizationNotFoundError, valueLob));

                case "WORKINGTIMESCHEMA":
                    return GetSystemEntity<WorkingTimeSchema, LocalizationResourceValueDepSurKeyItem.WorkingTimeSchemaItem>
                                (persistenceManager, valueLob, errorList,
                                string.Format(PrirenorObjectsErrorMessages.LocalizationResourceValueManager_WorkingTimeSchemaNotFoundError, valueLob));

                case "SKILL":
                    return GetSystemEntity<Skill, LocalizationResourceValueDepSurKeyItem.SkillItem>
                                (persistenceManager, valueLob, errorList,
                                string.Format(PrirenorObjectsErrorMessages.LocalizationResourceValueManager_SkillNotFoundError, valueLob));

                // A source name with no case here is reported as not implemented, and null is
                // returned.
                default:
                    errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.LocalizationResourceValueManager_ClassTypeNotImplementedError, entity.Source, valueLob)));
                    break;
            }

            return null;
        }

        /// <summary>
        /// Returns the correct System Entity based on PersistenceManager to load the Entity from the database and its correct TipedLocalizationResourceValue
        /// </summary>
        /// <typeparam name="TEntityType">Class type to be loaded</typeparam>
        /// <typeparam name="TSystemEntity">LocalizationResourceValue type</typeparam>
        /// <param name="persistenceManager">Persistence Manager</param>
        /// <param name="valueLob">String ValeuformLob value</param>
        /// <param name="errorList">Error list</param>
        /// <param name="typeOfError">Error message used when the entity is not found</param>
        /// <returns>Returns the correct System Entity based on PersistenceManager to load the Entity from the database and its correct TipedLocalizationResourceValue</returns>
        private static ILocalizationResourceValueDepSurKeyItem GetSystemEntity<TEntityType, TSystemEntity>
            (IPersistenceManager persistenceManager, string valueLob, AdviseDictionary errorList, string typeOfError)
            where TEntityType : class
        {
            // The record is loaded by its string key; the second argument is passed as false.
            TEntityType area = persistenceManager.Load<TEntityType>(valueLob, false);

            // A missing record adds the caller's message to the error list and returns null;
            // nothing is thrown.
            if (area == null)
            {
                errorList.Add(new Error(typeOfError));
                return null;
            }

            // The item is made by reflection, so TSystemEntity needs a public constructor taking
            // exactly the loaded entity type. A mismatch fails only at run time.
            return (ILocalizationResourceValueDepSurKeyItem)Activator.CreateInstance(typeof(TSystemEntity), area);
        }
    }
}
