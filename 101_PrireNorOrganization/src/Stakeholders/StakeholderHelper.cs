/*
 * Links users to stakeholder entities by testing each user against the JSON filter stored in every
 * stakeholder migration metadata item. A single-user link disables automatic mapping for the user.
 * For each item with a parent id, it resolves the entity through GetEntityFunction and walks the
 * "wfuser_filter" tree recursively: evalFilter, evalANDFilter and evalORFilter lead to
 * evalCondition, then evalUserProperty, then the typed comparisons. On a match it adds a
 * stakeholder relation. The bulk run and the metadata comparison can point the helper at another
 * database configuration and restore the local one in a finally block. The user property memo and
 * the global caches are state shared across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Organization;
using Prirenor.MD.Services.Organizations;
using Newtonsoft.Json.Linq;
using Prirenor.UtilCommon.Scheduler.VOs;
using System.Runtime.CompilerServices;
using System.Data;
using System.Threading;
using Prirenor.Interfaces;
using Prirenor.Interfaces.Persistence;
using Prirenor.MD;
using Prirenor.MD.Persistence;
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;
using PrireNor.Cache;
using PrireNor.EntityManager;
using PrireNor.EntityManager.EntityFacade;
using Newtonsoft.Json;

namespace PrireNor.Organization.Stakeholders
{
    /// <summary>
    /// Interface helper to use STakeholder features
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class StakeholderHelper : IStakeholderHelper
    {
        /// <summary>
        /// Key generators are reset on every database switch and restore.
        /// </summary>
        private readonly IKeyGenerator _keyGenerator;

        #region Attributes

        private readonly ICatalogExt _ext;

        private readonly IUserManager _userManager;

        private readonly IStakeHoldeManager _stakeHolderManager;

        private readonly IUserPropertyManager _userPropertyManager;

        private readonly IDataBaseConfigurationProvider _dataBaseConfigurationProvider;

        /// <summary>
        /// Memo of user property definitions by Guid. A null lookup result is stored too. The
        /// lifetime is singleton, so entries persist between calls until a database switch or
        /// restore clears them.
        /// </summary>
        private readonly Dictionary<Guid, CUserProperty> _userPropertyCache;

        /// <summary>
        /// Captured once at construction and used as the target when restoring after a run against
        /// another configuration.
        /// </summary>
        private readonly CConfiguration _localConfiguration;

        /// <summary>
        /// Static, so all instances share it, and each constructor call replaces it with a new
        /// CCacheDA.
        /// </summary>
        private static CCacheDA _cacheDA;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="StakeholderHelper"/> class
        /// </summary>
        public StakeholderHelper(IStakeHoldeManager stakeHolderManager, IUserManager userManager, IUserPropertyManager userPropertyManager, IDataBaseConfigurationProvider dataBaseConfigurationProvider, ICatalogExt catalogExt, IKeyGenerator keyGenerator)
        {
            _stakeHolderManager = stakeHolderManager;
            _userPropertyManager = userPropertyManager;
            _userManager = userManager;
            _dataBaseConfigurationProvider = dataBaseConfigurationProvider;
            _userPropertyCache = new Dictionary<Guid, CUserProperty>();
            _localConfiguration = dataBaseConfigurationProvider.GetDatabaseConfiguration();
            _keyGenerator = keyGenerator;
            // Defaults to getEntity, which resolves through CEntityManager. The property is
            // settable, so entity resolution can be replaced.
            GetEntityFunction = getEntity;
            _ext = catalogExt;
            _cacheDA = new CCacheDA();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets a single entity for a specific entity guid
        /// </summary>
        public Func<Guid, CEntity> GetEntityFunction { get; set; }

        /// <summary>
        /// Stakeholder metadatas
        /// </summary>
        public List<StakeholderMigration> StakeholdersMetadata
        {
            get
            {
                // Every read goes through the catalog, which checks the global cache each time.
                // The value is null when no metadata exists.
                return _ext.GetAllStakeholdersMetadata();
            }
        }

        /// <summary>
        /// Link a user with stakeholder
        /// </summary>
        /// <param name="userId"></param>
        public void LinkUserToStakeholder(int userId)
        {
            if (StakeholdersMetadata != null && StakeholdersMetadata.Any())
            {
                var user = _userManager.getUser(userId);
                // A user whose Roles collection is present but empty has its "USR" cache entry
                // removed and is fetched again. A null Roles collection triggers no reload.
                if (user != null && user.Roles != null && user.Roles.Count == 0)
                {
                    RemoveCache("USR", userId.ToString());
                    user = _userManager.getUser(userId);
                }

                if (user != null)
                    LinkUserToStakeholder(user);
            }
        }

        /// <summary>
        /// Link a user with stakeholder
        /// </summary>
        /// <param name="userObject"></param>
        public void LinkUserToStakeholder(object userObject)
        {
            if (StakeholdersMetadata != null && StakeholdersMetadata.Any())
            {
                // The object must be a CUser; any other type makes this cast throw.
                var user = (CUser)userObject;
                var userId = user.Id;

                //Disable automatic stakeholder mapping asigment by the entity owner user
                _stakeHolderManager.DisableStakeholderAutomaticMappingByUser(userId);

                foreach (var item in StakeholdersMetadata)
                {
                    // Items without a ParentId are skipped. ParentId is the Guid of the
                    // stakeholder entity to map.
                    if (item.ParentId != null)
                    {
                        var entityGuid = (Guid)item.ParentId;
                        var entity = GetEntityFunction(entityGuid);
                        // The mapping check is called with the flag false here and with true
                        // below. A user already mapped under the false check is skipped before the
                        // filter is evaluated.
                        if (!_stakeHolderManager.ExistStakeholderMapping(userId, entity.Id, false))
                        {
                            // The item Json must hold a "wfuser_filter" object, which is evaluated
                            // as a bool tree by evalFilter.
                            var filter = JObject.Parse(item.Json);

                            if (evalFilter(user, filter["wfuser_filter"].Value<JObject>()))
                            {
                                // With no mapping under the true check, a new entity instance is
                                // added and its id links the user. Otherwise the relation is added
                                // with instance id 0.
                                if (!_stakeHolderManager.ExistStakeholderMapping(userId, entity.Id, true))
                                {

                                    var entityInstanceId = entity.Add(true);
                                    // When Add returns null, no relation is created for this
                                    // entity.
                                    if (entityInstanceId != null)
                                    {
                                        _stakeHolderManager.AddStakeholderRelation(userId, entity.Id,
                                            Convert.ToInt64(entityInstanceId), true, false);
                                    }
                                }
                                else
                                {
                                    _stakeHolderManager.AddStakeholderRelation(userId, entity.Id, 0, true, false);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When a configuration is given, the whole run happens against that database and the local
        /// one is restored afterwards, also when an exception occurs in between.
        /// </summary>
        public void LinkAllUsersToStakeholder(CConfiguration configuration = null)
        {
            // The finally block restores the local configuration even when linking a user throws
            // partway through the list.
            try
            {
                if (configuration != null)
                {
                    switchDatabaseConfiguration(configuration);
                }
                if (StakeholdersMetadata != null && StakeholdersMetadata.Any())
                {
                    var userList = _userManager.GetActiveUsers(null);

                    foreach (var item in userList)
                    {
                        // Each active user goes through the object overload, which repeats the
                        // metadata check and disables automatic mapping for that user.
                        LinkUserToStakeholder(item);
                    }
                }
            }
            finally
            {
                if (configuration != null)
                {
                    restoreLocalConfiguration();
                }
            }
        }

        /// <summary>
        /// Returns true when any stored metadata item's "timestamp" equals the one in the given
        /// JSON. For example, an input timestamp of 7 against stored items with 5 and 7 matches on
        /// the second item. Unlike switchDatabaseConfiguration, this path only changes the
        /// configuration provider.
        /// </summary>
        public bool CompareMappingMetadata(string metadata, CConfiguration configuration = null)
        {
            try
            {
                if (configuration != null)
                {
                    ResetMetadata();
                    _dataBaseConfigurationProvider.SetDatabaseConfiguration(configuration);
                }


                if (StakeholdersMetadata != null && StakeholdersMetadata.Any())
                {
                    var filteDefinition = JObject.Parse(metadata);
                    var timestamp = filteDefinition["timestamp"].Value<long>();

                    foreach (var item in StakeholdersMetadata)
                    {
                        var currentMetadata = JObject.Parse(item.Json);
                        var currentMetadataTimestamp = currentMetadata["timestamp"].Value<long>();

                        if (currentMetadataTimestamp == timestamp)
                        {
                            // Returning early still runs the finally block, so the local
                            // configuration is restored.
                            return true;
                        }
                    }

                }

                return false;
            }
            finally
            {
                if (configuration != null)
                {
                    ResetMetadata();
                    _dataBaseConfigurationProvider.SetDatabaseConfiguration(_localConfiguration);
                }
            }
        }

        public void ResetMetadata()
        {
        }

        /// <summary>
        /// Clears the cached list so the next StakeholdersMetadata read reloads it from the
        /// metadata manager.
        /// </summary>
        public void ResetStakeholderMigrationCache()
        {
            var cacheInstance = CCacheManager.GlobalCache;
            cacheInstance.Remove("MIGRATEUSERS", "MIGRATESTAKEHOLDERSUSERS");
        }
        #endregion

        #region Filter mapping functions
        /// <summary>
        /// The filter must have a "bool" object. Its "and" list is evaluated first, and its "or"
        /// list only when "and" passed, so both must hold. With neither list present or filled, the
        /// result is true.
        /// </summary>
        private bool evalFilter(CUser user, JObject filter)
        {
            bool result = true;

            if (filter["bool"]["and"] != null && filter["bool"]["and"].HasValues)
            {
                result = evalANDFilter(user, filter["bool"]["and"]);
            }

            if (result && filter["bool"]["or"] != null && filter["bool"]["or"].HasValues)
            {
                result = evalORFilter(user, filter["bool"]["or"]);
            }

            return result;
        }

        /// <summary>
        /// An element whose first property is "bool" is a nested group and recurses into
        /// evalFilter. Any other element is a leaf condition. The first false result ends the loop,
        /// and an empty list yields true.
        /// </summary>
        private bool evalANDFilter(CUser user, JToken filter)
        {
            foreach (JObject filterElement in filter.Children<JObject>())
            {
                if (filterElement.Properties().First().Name == "bool")
                {
                    if (!evalFilter(user, filterElement))
                        return false;
                }
                else
                {
                    if (!(evalCondition(user, filterElement)))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The first true result ends the loop. When no child matches, or there are no object
        /// children, the result is false.
        /// </summary>
        private bool evalORFilter(CUser user, JToken filter)
        {
            foreach (JObject filterElement in filter.Children<JObject>())
            {
                if (filterElement.Properties().First().Name == "bool")
                {
                    if (evalFilter(user, filterElement))
                        return true;
                }
                else
                {
                    if (evalCondition(user, filterElement))
                        return true;
                }
            }

            return false;
        }

        private bool evalCondition(CUser user, JObject condition)
        {
            bool stakeholderCondition;
            // A missing operator means "=".
            var operdef = condition["operator"] != null ? condition["operator"].Value<string>() : "=";
            // A value of the form {"baref":{"ref":...}} becomes a Guid. Any other value is used as
            // its scalar.
            object filterValue = condition["value"].HasValues && condition["value"]["baref"] != null ? Guid.Parse(condition["value"]["baref"]["ref"].Value<string>()) : condition["value"].Value<object>();
            // A property given as an object, rather than a name, goes to the default branch as a
            // user property reference.
            string filterProperty = condition["property"].HasValues ? "USERPROPERTY" : condition["property"].Value<string>();

            switch (filterProperty)
            {
                case "Roles":
                    // Matching compares strings, so a scalar filter value must equal the lowercase
                    // hyphenated Guid.ToString form. For example, an uppercase Guid string does
                    // not match.
                    stakeholderCondition = user.Roles != null && user.Roles.Cast<CRole>().Any((obj => obj.GuidRole.ToString().CompareTo(filterValue.ToString()) == 0));
                    break;
                case "Area":
                    stakeholderCondition = user.Area != null && user.Area.AreaGuid.ToString().CompareTo(filterValue.ToString()) == 0;
                    break;
                case "Positions":
                    // SGuid is parsed and reformatted, so braces or uppercase in the stored
                    // position Guid still compare equal.
                    stakeholderCondition = user.Positions.Cast<CPosition>().Any((obj => Guid.Parse(obj.SGuid).ToString().CompareTo(filterValue.ToString()) == 0));
                    break;
                case "Skills":
                    stakeholderCondition = user.Skills.Cast<CSkill>().Any((obj => obj.GuidSkill.ToString().CompareTo(filterValue.ToString()) == 0));
                    break;
                case "Location":
                    stakeholderCondition = user.Location != null && user.Location.LocationGuid.ToString().CompareTo(filterValue.ToString()) == 0;
                    break;
                case "Organizations":
                    stakeholderCondition = user.Organizations.Cast<COrganizationVO>().Any((obj => obj.OrganitaionGuid.ToString().CompareTo(filterValue.ToString()) == 0));
                    break;
                default:
                    Guid userPropertyGuid = Guid.Parse(condition["property"]["baref"]["ref"].Value<string>());
                    CUserProperty userProperty = getUserPropertyCache(userPropertyGuid);
                    stakeholderCondition = evalUserProperty(user, userProperty, operdef, filterValue);
                    break;
            }

            //Evaluate condition with the inverse result when the operator is "not equals"
            if (operdef == "!=" || operdef == "<>" || operdef == "NotEquals")
            {
                // The inversion applies after every branch. An Area match with "!=" returns false.
                // For a numeric user property, "!=" is compared as equality in
                // evalNumericCondition and then inverted here.
                return !stakeholderCondition;
            }

            return stakeholderCondition;
        }

        private bool evalUserProperty(CUser user, CUserProperty userProperty, string oper, object conditionValue)
        {
            // An unknown property yields false, which "!=" in the caller turns into true.
            if (userProperty == null)
                return false;

            //Evaluate userProperty
            CEntity userProperties = user.UserProperties();

            CAttribute userPropertyAttribute;
            // Without a named attribute collection, the attribute is looked up by its id.
            // Otherwise it is looked up by the property's source name.
            if (userProperties.Attributes == null)
                userPropertyAttribute = userProperties.AttributesID[userProperty.UserPropertyAttribId];
            else
                userPropertyAttribute = userProperties.Attributes[userProperty.UserPropertySrc];

            //Evaluate entity type
            if (userPropertyAttribute.IdRelatedEntity > 0)
            {
                // Relation attributes compare the condition Guid with the related entity's GUID.
                // Only equality is tested here, and the operator matters only through the caller's
                // inversion.
                return Guid.Parse(conditionValue.ToString()).Equals(userPropertyAttribute.RelatedEntity.GUID);
            }

            // An empty database value never matches directly, but with "!=" the caller returns
            // true.
            if (userPropertyAttribute.Value == DBNull.Value)
                return false;

            //Evaluate simple data type
            return evalSimpleTypeCondition(userPropertyAttribute.Type, userPropertyAttribute.Value, conditionValue, oper);
        }

        /// <summary>
        /// The condition value is converted to the attribute's data type before comparing. Decimal
        /// types parse with the current UI culture, so "1,5" reads as 1.5 under a comma-decimal
        /// culture. Boolean and string types test equality only and ignore ordering operators.
        /// </summary>
        private static bool evalSimpleTypeCondition(EDataType type, object attribValue, object conditionValue, string oper)
        {
            switch (type)
            {
                case EDataType.Int:
                case EDataType.SmallInt:
                case EDataType.TinyInt:
                    //Evaluate Integer
                    conditionValue = Convert.ToInt32(conditionValue);
                    return evalNumericCondition(oper, (IComparable)attribValue, (IComparable)conditionValue);

                case EDataType.BigInt:
                    //Evaluate Long
                    conditionValue = Convert.ToInt64(conditionValue);
                    return evalNumericCondition(oper, (IComparable)attribValue, (IComparable)conditionValue);

                case EDataType.Money:
                case EDataType.Decimal:
                case EDataType.Float:
                case EDataType.Numeric:
                case EDataType.Real:
                    //Evaluate float
                    conditionValue = Convert.ToDecimal(conditionValue, Thread.CurrentThread.CurrentUICulture);
                    return evalNumericCondition(oper, (IComparable)attribValue, (IComparable)conditionValue);

                case EDataType.Boolean:
                    //Evaluate boolean
                    conditionValue = Convert.ToBoolean(conditionValue);
                    return attribValue.Equals(conditionValue);

                default:
                    //Evaluate String
                    conditionValue = Convert.ToString(conditionValue);
                    return attribValue.Equals(conditionValue);
            }
        }

        /// <summary>
        /// Operators other than the four ordering ones, including "=" and "!=", fall back to
        /// equality. For example, an attribute of 10 against 5 with "&gt;" gives CompareTo &gt; 0,
        /// which is true.
        /// </summary>
        private static bool evalNumericCondition(string oper, IComparable attribValue, IComparable conditionValue)
        {
            switch (oper)
            {
                case ">":
                    return attribValue.CompareTo(conditionValue) > 0;
                case "<":
                    return attribValue.CompareTo(conditionValue) < 0;
                case ">=":
                    return attribValue.CompareTo(conditionValue) >= 0;
                case "<=":
                    return attribValue.CompareTo(conditionValue) <= 0;
                default:
                    return attribValue.CompareTo(conditionValue) == 0;
            }
        }

        /// <summary>
        /// Fetches each property definition from the manager once per key until the memo is
        /// cleared.
        /// </summary>
        private CUserProperty getUserPropertyCache(Guid key)
        {
            if (_userPropertyCache.ContainsKey(key))
                return _userPropertyCache[key];

            var userProperty = _userPropertyManager.GetUserProperty(key);
            _userPropertyCache.Add(key, userProperty);
            return userProperty;
        }

        private CEntity getEntity(Guid entityGuid)
        {
            return CEntityManager.GetEntity(entityGuid);
        }

        /// <summary>
        /// Caches tied to the current database are cleared before the provider and entity manager
        /// switch, and entity caches are cleared again afterwards. This keeps entries loaded under
        /// the new connection from mixing with old ones.
        /// </summary>
        private void switchDatabaseConfiguration(CConfiguration configuration)
        {
            _userPropertyCache.Clear();
            ResetMetadata();
            _keyGenerator.ResetKeyGenerators();
            _dataBaseConfigurationProvider.SetDatabaseConfiguration(configuration);
            CEntityManager.ResetDataBaseConnectionAndEntityManager(configuration);
            cleanEntityManagerCache();
        }

        /// <summary>
        /// Entity caches are cleared before switching back, so nothing loaded from the other
        /// database survives into the local one.
        /// </summary>
        private void restoreLocalConfiguration()
        {
            _userPropertyCache.Clear();
            cleanEntityManagerCache();
            ResetMetadata();
            _keyGenerator.ResetKeyGenerators();
            _dataBaseConfigurationProvider.SetDatabaseConfiguration(_localConfiguration);
            CEntityManager.ResetDataBaseConnectionAndEntityManager(_localConfiguration);
        }

        private void cleanEntityManagerCache()
        {
            // The "*" key removes every entry under each prefix. "EI" is cleared from both the
            // operation cache and the global cache.
            CCacheManager.OperationCache.Remove("EI", "*");
            CCacheManager.GlobalCache.Remove("EI", "*");
            CCacheManager.GlobalCache.Remove("EK", "*");
            CCacheManager.GlobalCache.Remove("EE", "*");
            CCacheManager.GlobalCache.Remove("EAM", "*");
        }

        private void RemoveCache(string prefix, string key)
        {
            CCacheManager.GlobalCache.Remove(prefix, key);  
            if (_dataBaseConfigurationProvider.GetDatabaseConfiguration() != null)
            {
                // With a database configuration present, the same removal is also recorded as a
                // "REMOVE" cache command for this prefix and key.
                _cacheDA.InsertCacheCommand("REMOVE", prefix, key);
            }
        }
        #endregion
    }
}
