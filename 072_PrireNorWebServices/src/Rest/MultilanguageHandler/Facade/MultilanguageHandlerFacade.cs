/*
 * Serves the multilanguage REST operations: it downloads and uploads language and entity
 * translations as Excel files, lists and saves languages, and returns client resource sets. Most
 * of the work is passed to the resource catalog and the Excel resources service. Entity uploads
 * are first narrowed to entities the current user may add or edit. Each uploaded resource is then
 * matched against what is already stored for that culture, so it gets either its stored resource
 * guid or a surrogate key before saving. Uploads that change data write an administrator activity
 * event to the audit logger, and the language source is chosen by a setting read once when the
 * type is initialized.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.EntityManager;
using PrireNor.Resources;
using PrireNor.Web.Interfaces.Entities;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Rest.Multilanguage;
using PrireNor.Web.Services.Rest.MultilanguageHandler.Model.ValueObject;
using Prirenor.BusinessEntities.Globalization;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.Settings;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Prirenor.UtilCommon.JSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Prirenor.MD.Services.Metadata;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;

namespace PrireNor.Web.Services.Rest.MultilanguageHandler.Facade
{
    using Prirenor.Injection.Attributes;
    using Util;

    /// <summary>
    /// Class MultilanguageHandlerFacade.
    /// Implements the <see cref="IMultilanguageHandlerFacade" />
    /// </summary>
    /// <seealso cref="IMultilanguageHandlerFacade" />
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class MultilanguageHandlerFacade : IMultilanguageHandlerFacade
    {
        #region Constructors

        /// <summary>
        /// config setting internal multilanguage
        /// </summary>
        private static readonly bool MULTILANGUAGEINTERNALS = CSettingsFactory.Settings["prirenor.override.languageActivationInternals"] == "1";

        private static readonly object _lockObject = new object();
        private readonly IAuthenticationService _authenticationService;
        private readonly IResourceCatalog _iResourceCatalog;
        private readonly IExcelResources _excelResources;
        private readonly JsonSerializerSettings _settings;
        private readonly IMetadataRelationalFacade _metadataRelationalFacade;
        private readonly IEntityDataManager _entityDataManager;
        private readonly IAuditLogger _registerAuditLogger;
        private readonly IMultilanguageHandlerUtil _multilanguageHandlerUtil;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultilanguageHandlerFacade" /> class.
        /// </summary>
        /// <param name="iResourceCatalog">The i resource catalog.</param>
        /// <param name="excelResources">The excel resources.</param>
        /// <param name="metadataRelationalFacade">Metadata relational facade.</param>
        /// <param name="authenticationService">The authentication service.</param>
        /// <param name="entityDataManager">Entity data manager.</param>
        /// <param name="registerAuditLogger">Log register operations</param>
        public MultilanguageHandlerFacade(
            IResourceCatalog iResourceCatalog,
            IExcelResources excelResources,
            IMetadataRelationalFacade metadataRelationalFacade,
            IAuthenticationService authenticationService,
            IEntityDataManager entityDataManager,
            IAuditLogger registerAuditLogger,
            IMultilanguageHandlerUtil multilanguageHandlerUtil)
        {
            _iResourceCatalog = iResourceCatalog;
            _excelResources = excelResources;
            _metadataRelationalFacade = metadataRelationalFacade;
            _authenticationService = authenticationService;
            _entityDataManager = entityDataManager;
            _settings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };
            _registerAuditLogger = registerAuditLogger;
            _multilanguageHandlerUtil = multilanguageHandlerUtil;
        }

        #endregion ControllersBase

        #region MultilanguageHandlerFacade methods

        /// <summary>
        /// Reset the personalization resources.
        /// </summary>
        /// <returns> the result. </returns>
        public bool ResetPersonalization()
        {
            return _iResourceCatalog.ResetPersonalization();
        }

        public ExcelStream DownloadXlsLanguage(string cultureName, List<string> elements)
        {
            // Both a null workbook and any exception from the catalog or the Excel builder end as
            // CResourceException with EXCEL_INVALID_TEMPLATE. The exception thrown for null is
            // itself caught below and rewrapped, so callers receive the catch block's exception
            // with the caught message and its inner exception.
            try
            {
                var resources = _iResourceCatalog.GetResources(cultureName);
                var byteArray = _excelResources.CreateExcelFile(resources, elements);
                if (byteArray == null)
                {
                    throw new CResourceException(BaseApplicationException.ENumberError.EXCEL_INVALID_TEMPLATE, string.Empty);
                }

                return new ExcelStream {Content = byteArray};
            }
            catch (Exception ex)
            {
                throw new CResourceException(BaseApplicationException.ENumberError.EXCEL_INVALID_TEMPLATE, ex.Message, ex.InnerException);
            }
        }

        public JObject GetClientResources(string cultureName, string category = "client.workportal")
        {
            // The caller's category is always paired with "client.autotesting", so with the
            // default the catalog is asked for "client.workportal" and "client.autotesting"
            // together.
            return _iResourceCatalog.GetClientResources(cultureName, new[] { category, "client.autotesting" });
        }

        public MultilanguageResponse UploadExcelLanguage(HttpContext httpContext, string languageName)
        {
            MultilanguageResponse response = new MultilanguageResponse
            {
                Result = false, Message = string.Empty, Detail = string.Empty
            };

            try
            {
                var excelResources = _excelResources.UploadFile(httpContext);
                var saveResults = _iResourceCatalog.SaveExcelResources(excelResources, languageName);

                // Item1 decides whether the response is marked successful, and Item2 is used as a
                // count of updated resources. The two are checked separately: a false Item1 leaves
                // Result false without throwing, and an audit event is written whenever the count
                // is above zero.
                if (saveResults.Item1)
                {
                    SetResponseAsSuccessIfTemplateIsValid(response);
                }

                if (saveResults.Item2 > 0)
                {
                    ICredential credential = _authenticationService.GetCurrentCredential(httpContext);
                    // Example: a count of 12 logs the message "sucesss" with the detail "Update:
                    // 12 resources" under the current user's name and domain.
                    LogAuditionEvent("sucesss", string.Format("Update: {0} resources", saveResults.Item2), credential);
                }
            }
            catch (Exception ex)
            {
                // Every failure surfaces as EXCEL_INVALID_FILE; unlike UploadExcelEntities, this
                // method does not report errors through the response.
                throw new CResourceException(BaseApplicationException.ENumberError.EXCEL_INVALID_FILE, ex.Message, ex.InnerException);
            }

            return response;
        }

        /// <summary>
        /// Sets Result true and Message "sucesss" without checking anything itself, so callers
        /// invoke it only after the catalog's save reports success.
        /// </summary>
        private static void SetResponseAsSuccessIfTemplateIsValid(MultilanguageResponse response)
        {
            response.Result = true;
            response.Message = "sucesss";
        }

        public List<KeyValueVO> GetPrirenorObjects(HttpContext httpContext)
        {
            var prirenorObjets = new List<KeyValueVO>();
            var localizableObjects = _iResourceCatalog.GetPrirenorObjects();

            if (localizableObjects != null)
            {
                var currentCulture = GetCurrentCulture(httpContext);
                // Each object becomes a pair of its category and the catalog text for its key in
                // the user's culture; a null list from the catalog yields an empty list, not null.
                prirenorObjets = localizableObjects.Select(bo => new KeyValueVO { Key = bo.Category, Value = _iResourceCatalog.GetResource(currentCulture.Name, bo.Key) }).ToList();
            }

            return prirenorObjets;
        }

        /// <summary>
        /// Resolves the culture from the current credential and also sets it as the thread's UI
        /// culture, so culture-dependent work later on the same thread uses it as well.
        /// </summary>
        private CultureInfo GetCurrentCulture(HttpContext httpContext)
        {
            var credential = _authenticationService.GetCurrentCredential(httpContext);
            var culture = _authenticationService.GetCurrencyCulture(credential, httpContext);
            Thread.CurrentThread.CurrentUICulture = culture;
            return culture;
        }

        public List<KeyValueVO> GetLanguages()
        {
            var languages = new List<KeyValueVO>();

            // Only the exact setting value "1" selects the catalog's own language list; any other
            // value uses the metadata facade's languages. Both branches map to the same shape, and
            // a null list gives an empty result.
            if (MULTILANGUAGEINTERNALS)
            {
                var list = _iResourceCatalog.GetLanguages();
                if (list != null)
                {
                    languages.AddRange(list.Select(language => new KeyValueVO
                    {
                        IsEnabled = language.Active,
                        Key = language.Code,
                        Value = language.DisplayName
                    }));
                }
            }
            else
            {
                var list = _metadataRelationalFacade.GetAllLanguages();
                if (list != null)
                {
                    languages.AddRange(list.Select(language => new KeyValueVO
                    {
                        IsEnabled = language.State,
                        Key = language.CultureName,
                        Value = language.CultureDisplayName
                    }));
                }
            }

            return languages;
        }

        public bool SaveLanguages(string languages)
        {
            try
            {
                // The text is parsed as a JSONObject and handed to the catalog; a parse failure or
                // any catalog exception is swallowed and reported as false.
                return _iResourceCatalog.SaveLanguages(new JSONObject(languages));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public List<KeyValueVO> GetEnabledLanguages()
        {
            // Builds on GetLanguages, so it follows the same source setting and keeps only entries
            // whose enabled flag is set.
            return GetLanguages().Where(item => item.IsEnabled).ToList();
        }

        public List<ParameterEntityLocalization> GetEntities(ICredential credential)
        {
            // Only entities the credential may administer are requested from the catalog, and then
            // each one's name and numeric id are filled in place.
            var result = _iResourceCatalog.GetEntities(_entityDataManager.GetAdministrableEntitiesGuids(credential));
            return result.Select(e => AddNameAndEntityId(e, credential)).ToList();
        }

        /// <summary>
        /// Mutates and returns the same instance. Name is replaced by the DisplayName metadata in
        /// the credential's UI culture, with the current name passed as the last argument, and
        /// IdEntity comes from the entity manager lookup by guid.
        /// </summary>
        private ParameterEntityLocalization AddNameAndEntityId(ParameterEntityLocalization e, ICredential c)
        {
            e.Name = _iResourceCatalog.GetStringMetadata(e.GuidEntity, "DisplayName", c.CurrentUiCulture, e.Name);
            e.IdEntity = CEntityManager.GetEntity(e.GuidEntity).Id;
            return e;
        }

        public ExcelStream DownloadXlsEntities(string cultureName, List<int> elements)
        {
            try
            {
                // The numeric ids are turned into entity guids in the same order before the
                // catalog is queried; errors and a null workbook are wrapped as
                // EXCEL_INVALID_TEMPLATE, as in DownloadXlsLanguage.
                List<Guid> guidParamterEntity = GetGuidParamterEntityFromId(elements);
                var resources = _iResourceCatalog.GetEntities(cultureName, guidParamterEntity);
                var byteArray = _excelResources.CreateEntitiesExcelFile(resources);
                if (byteArray == null)
                {
                    throw new CResourceException(BaseApplicationException.ENumberError.EXCEL_INVALID_TEMPLATE, string.Empty);
                }

                return new ExcelStream { Content = byteArray };
            }
            catch (Exception ex)
            {
                throw new CResourceException(BaseApplicationException.ENumberError.EXCEL_INVALID_TEMPLATE, ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Runs before SaveEntities and fills identifiers on each uploaded resource in place. A
        /// resource whose key matches a stored resource for this culture receives that stored guid;
        /// otherwise it gets a surrogate key looked up from its entity and entity-value guids.
        /// Example: an entity with two uploaded resources, one already stored, ends with
        /// GuidResource set on the first and IdSurrogateKey on the second.
        /// </summary>
        private void ValidateAndFilterResourcesToUpload(string cultureName, List<ParameterEntityLocalization> entitiesToLocalizate)
        {
            var entitiesGuids = entitiesToLocalizate.Select(entity => entity.GuidEntity).ToList();
            // With no entities there is nothing to match, so the catalog is not queried.
            if (entitiesGuids.Count == 0)
                return; // None of the entities have localized values         

            var entityValuesExistingResourcesGuids = GetEntityValuesExistingResourcesGuids(cultureName, entitiesGuids);

            // Check for each resource, its existence
            foreach (var entityToLocalizate in entitiesToLocalizate)
            {
                foreach (var resource in entityToLocalizate.Resources)
                {
                    var key = _multilanguageHandlerUtil.GetKeyFromParameterEntityLocalizationAndResource(entityToLocalizate, resource);
                    Guid guidResource;
                    if (entityValuesExistingResourcesGuids.TryGetValue(key, out guidResource))
                    {
                        resource.GuidResource = guidResource;
                    }
                    else
                    {
                        resource.IdSurrogateKey = _multilanguageHandlerUtil.SearchSurrogetKey(entityToLocalizate.GuidEntity, resource.GuidEntityValue);
                    }
                }
            }
        }

        /// <summary>
        /// Flattens every stored resource of the requested entities into one dictionary from the
        /// util's lookup key to the stored resource guid, using the same key function as the upload
        /// side so both sides match. Dictionary.Add throws if two stored resources produce the same
        /// key; during an entity upload that exception is caught and reported in the response.
        /// </summary>
        private Dictionary<string, Guid> GetEntityValuesExistingResourcesGuids(string languageName, List<Guid> entitiesGuids)
        {
            var entitiesExistingResources = _iResourceCatalog.GetEntities(languageName, entitiesGuids);

            // Creates a dictionary that will contain the key used by the backend to locate the resource and its guid (value). Only if the resource exists in DB
            var entityValuesExistingResourcesGuids = new Dictionary<string, Guid>();
            var entityExistingResourcesItemList = from existingEntity in entitiesExistingResources
                                                  from existingResource in existingEntity.Resources
                                                  select new
                                                  {
                                                      existingEntity,
                                                      existingResource
                                                  } into temporal
                                                  select new
                                                  {
                                                      temporal.existingEntity,
                                                      temporal.existingResource,
                                                      key = _multilanguageHandlerUtil.GetKeyFromParameterEntityLocalizationAndResource(temporal.existingEntity, temporal.existingResource)
                                                  } into temporal2
                                                  select Tuple.Create(temporal2.key, temporal2.existingResource);

            foreach (var existingEntityValueResourceTuple in entityExistingResourcesItemList)
            {
                entityValuesExistingResourcesGuids.Add(existingEntityValueResourceTuple.Item1, existingEntityValueResourceTuple.Item2.GuidResource);
            }
            return entityValuesExistingResourcesGuids;
        }

        public MultilanguageResponse UploadExcelEntities(HttpContext httpContext, string cultureName)
        {
            MultilanguageResponse response = new MultilanguageResponse
            {
                Result = false, Message = string.Empty, Detail = string.Empty
            };
            // The credential is fetched outside the try so the catch block can still log with the
            // user's name and domain; an exception while fetching it is not caught here.
            var credential = _authenticationService.GetCurrentCredential(httpContext);

            try
            {
                var entitiesToLocalizate = ProcessAndGetAuthorizedEntities(httpContext);
                // Entities without localized records are dropped from validation and saving, but
                // the check below uses the unfiltered count. This gives three outcomes. With none
                // authorized, the response is Result true with "unauthorized". With some
                // authorized but none having records, an empty list is saved and the response is
                // Result false, "Empty" and Detail [""]. Otherwise it is Result true, "success"
                // and a sorted JSON array of names.
                var filteredEntitiesToLocalizate = entitiesToLocalizate.Where(e => e.LocalizedRecordCount > 0).ToList();
                ValidateAndFilterResourcesToUpload(cultureName, filteredEntitiesToLocalizate);
                if (entitiesToLocalizate.Count > 0)
                {
                    _iResourceCatalog.SaveEntities(cultureName, filteredEntitiesToLocalizate);
                    response.Result = true;
                    response.Message = "success";
                    if (filteredEntitiesToLocalizate.Count == 0)
                    {
                        SetEmptyValueToResponseCollection(response);
                        response.Result = false;
                        response.Message = "Empty";
                    }
                    else
                    {
                        // Example: saved entities named "Zone" and "Account" give Detail
                        // ["Account","Zone"], which is also logged as the audit detail.
                        response.Detail = JsonConvert.SerializeObject(filteredEntitiesToLocalizate.Select(e => e.Name).OrderBy(e => e).ToList());
                    }

                    LogAuditionEvent(response.Message, response.Detail, credential);
                }
                else
                {
                    response.Result = true;
                    response.Message = "unauthorized";
                    LogAuditionEvent(response.Message, "No authorized entities found", credential);
                }
            }
            catch (Exception ex)
            {
                // Errors are not rethrown: the exception message goes back in the response with
                // Result false and is logged with the detail "unhandled exception".
                response.Result = false;
                response.Message = ex.Message;
                LogAuditionEvent(ex.Message, "unhandled exception", credential);
            }

            return response;
        }

        private static void SetEmptyValueToResponseCollection(MultilanguageResponse response)
        {
            // Detail becomes a JSON array holding one empty string, unlike the success case's
            // array of names.
            response.Detail = "[\"\"]";
        }

        private void LogAuditionEvent(string message, string detail, ICredential credential)
        {
            // Message and detail are serialized together, so "success" and ["A"] become
            // {"message":"success","detail":"[\"A\"]"}, with the detail kept as an escaped string.
            // This is recorded as a multilanguage administrator activity under the credential's
            // user name and domain.
            var logEvent = new AdministratorActivityEvent(EventSubType.AdministratorActivity.Multilanguage, JsonConvert.SerializeObject(new { message, detail }), credential.UserName, credential.Domain);
            _registerAuditLogger.Log(logEvent);
        }

        private List<Guid> GetGuidParamterEntityFromId(List<int> elements)
        {
            List<Guid> temporal = new List<Guid>();
            // Ids map one to one, so order and duplicates are kept in the guid list.
            elements.ForEach(s =>
            {
                temporal.Add(CEntityManager.GetEntity(s).GuidEnt);
            });
            return temporal;
        }

        private List<ParameterEntityLocalization> ProcessAndGetAuthorizedEntities(HttpContext httpContext)
        {
            var credential = _authenticationService.GetCurrentCredential(httpContext);
            // Only entities with add or edit rights count as authorized; ToDictionary throws if
            // two administrable entities share a guid.
            var authorized = _entityDataManager.GetAdministrableEntities(credential).Where(e => (e.AllowAdd || e.AllowEdit)).ToDictionary(e => e.Guid);
            // The filter has a side effect: each kept entity's Name is overwritten with the
            // authorized entity's display name, which later appears in the response detail and the
            // audit log.
            Func<ParameterEntityLocalization, bool> predicate = e =>
            {
                if (authorized.ContainsKey(e.GuidEntity))
                {
                    e.Name = authorized[e.GuidEntity].DisplayName;
                    return true;
                }

                return false;
            };
            var entitiesValues = _excelResources.UploadEntitiesFile(httpContext).Where(predicate).ToList();
            return entitiesValues;
        }

        #endregion MultilanguageHandlerFacade methods

        /// <summary>
        /// Method to build resource assemblies when the application is started.
        /// </summary>
        public void BuildAssembly()
        {
            _iResourceCatalog.BuildResourcesAssembly();
        }

        /// <summary>
        /// Modify multilanguage item.
        /// </summary>
        /// <param name="uri">The uri.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="languageCode">The language Code.</param>
        /// <returns>
        /// json indicating if the operation was succeed.
        /// </returns>
        public JObject ModifyMultilanguageItem(string uri, string key, string value, string languageCode = "de-DE")
        {
            // Saves a single resource under "prirenorObjects.form" through the same path as
            // spreadsheet uploads. Callers see failure only as an exception, since the returned
            // object is the same on every normal exit.
            MultilanguageResponse response = new MultilanguageResponse
            {
                Result = false, Message = string.Empty, Detail = string.Empty
            };

            try
            {
                // The resource is stored under the given uri and key.
                var resources = new Dictionary<string, List<Resource>>()
                {
                    { "prirenorObjects.form", new List<Resource>(new Resource[] { new Resource { Uri = uri, Key = key, Value = value } })}
                };
                // Uses the same SaveExcelResources call as UploadExcelLanguage, so the catalog
                // receives a one-resource upload in the given language; languageCode defaults to
                // "de-DE".
                var saveResults = _iResourceCatalog.SaveExcelResources(resources, languageCode);

                if (saveResults.Item1)
                {
                    SetResponseAsSuccessIfTemplateIsValid(response);
                }

                var resourceChanges = saveResults.Item2;
            }
            catch (Exception ex)
            {
                // Failures use the EXCEL_INVALID_FILE code, the same as a failed spreadsheet
                // upload.
                throw new CResourceException(BaseApplicationException.ENumberError.EXCEL_INVALID_FILE, ex.Message, ex.InnerException);
            }

            return new JObject() { { "success", "true" } };
        }
    }
}
