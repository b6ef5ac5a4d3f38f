/*
 * Turns a metadata entity description plus an item key into a system-entity wrapper.
 * ReturnCorrespondentSystemEntity first checks that the entity is metadata, then maps its Source
 * code to a pair of types: the stored type and its wrapper. GetSystemEntity then loads the stored
 * object by key and wraps it. Every failure adds one Error carrying the caller's innerAdvise to
 * errorList and returns null, so callers must check the return value and the list rather than wait
 * for an exception.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.SystemEntities;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using Entity = PrireNor.PL.Entities.PrireNorObjects.Entities.Entity;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.ManagerVOs
{
    /// <summary>
    /// Aditional methods for SystemEntities managers, but not implemented in any
    /// </summary>
    public abstract class SystemEntityHelper
    {
        /// <summary>
        /// Help to return correspondent system entity instance by entity and id
        /// </summary>
        /// <param name="entity">Entity metdata</param>
        /// <param name="persistenceManager">Persistence manager</param>
        /// <param name="valueLob">Name of the item</param>
        /// <param name="errorList">Error list</param>
        /// <param name="innerAdvise">Inner advise</param>
        /// <returns>Correspondent entity</returns>
        public static ISystemEntity ReturnCorrespondentSystemEntity(Entity entity, IPersistenceManager persistenceManager, string valueLob, AdviseDictionary errorList, Information innerAdvise)
        {
            ISystemEntity returnedEntity;
            
            // Validating that entity is a metadata
            if (entity.ContentType != (int)PrireNorObjects.Entities.EntityContentType.Metadata)
            {
                // A non-metadata entity stops here, before any load; the message is filled in with
                // the entity's Source and the key.
                var advise = new Error(string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_EntityNotMetadata, entity.Source, valueLob));
                advise.InnerAdvise = innerAdvise;
                errorList.Add(advise);
                return null;
            }
            // Source is matched as an exact, case-sensitive string. Each case pairs the type
            // loaded from persistence with the ISystemEntity wrapper built around it; for example,
            // "ROLE" with valueLob "X" loads a Role for "X" and returns a RolItem wrapping it. The
            // not-found message is formatted before the lookup, even when the load succeeds.
            switch (entity.Source)
            {
                case "AREA":
                    returnedEntity = (ISystemEntity)GetSystemEntity<Area, AreaItem>(persistenceManager, valueLob, errorList, innerAdvise, string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_AreaNotFoundError, valueLob));
                    break;
                case "LOCATION":
                    returnedEntity = (ISystemEntity)GetSystemEntity<Location, LocationItem>(persistenceManager, valueLob, errorList, innerAdvise, string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_LocationNotFoundError, valueLob));
                    break;
                case "ORGPOSITION":
                    returnedEntity = (ISystemEntity)GetSystemEntity<OrganizationPosition, OrgPositionItem>(persistenceManager, valueLob, errorList, innerAdvise, string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_OrgPositionNotFoundError, valueLob));
                    break;
                case "ROLE":
                    returnedEntity = (ISystemEntity)GetSystemEntity<Role, RolItem>(persistenceManager, valueLob, errorList, innerAdvise, string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_RoleNotFoundError, valueLob));
                    break;
                case "WFUSER":
                    returnedEntity = (ISystemEntity)GetSystemEntity<Entities.PrireNorObjects.Organizations.Data.User, WfUserItem>(persistenceManager, valueLob, errorList, innerAdvise, string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_WfUserNotFoundError, valueLob));
                    break;
                case "BATIMEZONE":
                    returnedEntity = (ISystemEntity)GetSystemEntity<TimeZone, BaTimeZoneItem>(persistenceManager, valueLob, errorList, innerAdvise, string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_TimeZoneNotFoundError, valueLob));
                    break;
                case "LGLANGUAGE":
                    returnedEntity = (ISystemEntity)GetSystemEntity<Entities.PrireNorObjects.Globalization.LocalizationLanguage, LanguageItem>(persistenceManager, valueLob, errorList, innerAdvise, string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_LanguageNotFoundError, valueLob));
                    break;
                case "ORG":
                    returnedEntity = (ISystemEntity)GetSystemEntity<Organization, OrgItem>(persistenceManager, valueLob, errorList, innerAdvise, string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_OrganizationNotFoundError, valueLob));
                    break;
                case "WORKINGTIMESCHEMA":
                    returnedEntity = (ISystemEntity)GetSystemEntity<WorkingTimeSchema, WorkingTimeSchemaItem>(persistenceManager, valueLob, errorList, innerAdvise, string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_WorkingTimeSchemaNotFoundError, valueLob));
                    break;
                case "SKILL":
                    returnedEntity = (ISystemEntity)GetSystemEntity<Skill, SkillItem>(persistenceManager, valueLob, errorList, innerAdvise, string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_SkillNotFoundError, valueLob));
                    break;
                // An unrecognised Source is reported as not implemented and returns null without
                // calling persistence.
                default:
                    returnedEntity = null;
                    var advise = new Error(string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_ClassTypeNotImplementedError, entity.Source, valueLob));
                    advise.InnerAdvise = innerAdvise;
                    errorList.Add(advise);
                    break;
            }
            return returnedEntity;
        }

        /// <summary>
        /// TSystemEntity has no constraint, so the compiler cannot check that it implements
        /// ISystemEntity or has a constructor taking the loaded object. A wrong pairing shows up
        /// only at run time, as an exception from Activator.CreateInstance or from the cast.
        /// </summary>
        private static ISystemEntity GetSystemEntity<TEntityType, TSystemEntity>(IPersistenceManager persistenceManager, string valueLob, AdviseDictionary errorList, Information innerAdvise, string typeOfError)
            where TEntityType : class
        {
            ISystemEntity retEntity;
            var coreEntity = persistenceManager.Load<TEntityType>(valueLob, false);
            // A null from Load is treated as not found and reported with the message the caller
            // formatted in advance.
            if (coreEntity == null)
            {
                var advise = new Error(typeOfError);
                advise.InnerAdvise = innerAdvise;
                errorList.Add(advise);
                retEntity = null;
            }
            else
            {
                // CreateInstance picks the TSystemEntity constructor that matches the loaded
                // object's runtime type, so each wrapper needs a public constructor that accepts
                // its stored type.
                retEntity = (ISystemEntity) System.Activator.CreateInstance(typeof(TSystemEntity), coreEntity);
            }
            return retEntity;
        }

        /// <summary>
        /// A protected constructor on an abstract class: the class is used only through its static
        /// members, but it can still be derived from.
        /// </summary>
        protected SystemEntityHelper()
        {
        }
    }
}
