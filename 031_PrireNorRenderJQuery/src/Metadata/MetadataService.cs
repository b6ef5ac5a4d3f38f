using System;
using System.Collections.Generic;
using PrireNor.Cache;
using PrireNor.Defs.Metadata;
using Prirenor.MD.Services.Forms;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Render;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Response;
using PrireNor.Render.JQuery.RuntimeGenerator;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Util;
using PrireNor.Web.Interfaces.Render;
using Prirenor.Metadata.Forms;
using Prirenor.UtilCommon.JSON;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Metadata
{
    /// <summary>
    /// Builds the render controls of a form: the strategy supplies the stored form (json), the runtime
    /// generator turns it into the runtime xml, and the control factory builds the controls from it.
    /// The deserialized definition is cached under prefix + key (a fresh control tree is built on every call,
    /// since callers fill the controls they get).
    /// </summary>
    public class MetadataService
    {
        static RenderTrace _log = new RenderTrace(typeof(MetadataService));

        private readonly MetadataContext _metadataContext;

        public MetadataService()
        {
        }

        public MetadataService(IMetadataStrategy metadataStrategy)
        {
            _metadataContext = new MetadataContext(metadataStrategy);
        }

        public ContainerControl GetForm(string cachePrefix, string cacheKey)
        {
            return GetForm<FormDefinition>(cachePrefix, cacheKey, true);
        }

        public ContainerControl GetForm(string cachePrefix, string cacheKey, bool useCache, OfflineParameters offlineParameters = null)
        {
            // Offline forms of each device are kept apart from the online one
            if (offlineParameters != null && offlineParameters.IsOfflineMode)
            {
                cacheKey = cacheKey + "_" + offlineParameters.DeviceType;
            }
            return GetForm<FormDefinition>(cachePrefix, cacheKey, useCache);
        }

        /// <summary>
        /// Builds the strategy's form without cache
        /// </summary>
        public ContainerControl GetForm<T>() where T : ContainerDefinition
        {
            return GetForm<T>(null, null, false);
        }

        public ContainerControl GetForm<T>(string cachePrefix, string cacheKey, bool useCache) where T : ContainerDefinition
        {
            _log.LogParameters("GetForm", cachePrefix, cacheKey, useCache);
            T definition = null;
            if (useCache)
            {
                definition = CCacheManager.GlobalCache.GetData(cachePrefix, cacheKey) as T;
            }
            if (definition == null)
            {
                Form form = _metadataContext.GetForm();
                if (form == null)
                {
                    return null;
                }
                definition = GetDefinition<T>(form.Id ?? Guid.Empty, form.Json);
                if (useCache)
                {
                    CCacheManager.GlobalCache.Add(cachePrefix, cacheKey, definition);
                }
            }
            ContainerControl result = BuildControl(definition);
            _log.LogReturnValue("GetForm", result);
            return result;
        }

        /// <summary>
        /// Builds the form stored under the given id
        /// </summary>
        public ContainerControl GetFormByGuid(string idForm)
        {
            Guid guidForm = new Guid(idForm);
            Form form = MetadataStrategy.GetFormById(guidForm);
            return BuildControl(GetDefinition<FormDefinition>(guidForm, form.Json));
        }

        public static SearchForm GetSearchFormById(string idSearchForm)
        {
            var searchForm = ServiceLocator.GlobalLazyComponentForLegacyCode<IFormFacade>.Service.GetFormById(new Guid(idSearchForm));
            return GetSearchFormControl(searchForm);
        }

        public static SearchForm GetSearchFormControl(Prirenor.MD.BusinessEntities.Forms.Form searchForm)
        {
            var definition = GetDefinition<PrireNor.Defs.Metadata.SearchFormDefinition>(searchForm.Id, searchForm.Json);
            var control = new SearchForm(searchForm.Id.ToString(), ControlFactory.GetControlDefinition(definition));
            AddRenders(control, definition.Renders);
            foreach (RenderDefinition result in definition.Results)
            {
                control.Results.Add(ControlFactory.GetContainerControl(result));
            }
            return control;
        }

        /// <summary>
        /// The form's numeric id from its guid (-1 when it is not found), as the data services give it.
        /// </summary>
        public static int TryGetIdFormFromGuid(Guid guidForm)
        {
            return Prirenor.DataServices.DataContext.Forms.TryGetIdFormFromGuid(guidForm);
        }

        static T GetDefinition<T>(Guid guidForm, string json) where T : ContainerDefinition
        {
            Dictionary<Guid, Guid> referencedGuid = new Dictionary<Guid, Guid>();
            string xml = RuntimeFormGenerator.GetRuntimeForm(guidForm, new JSONObject(json), ref referencedGuid);
            return (T)SerializationUtil.DeserializeXML(typeof(T), xml);
        }

        static ContainerControl BuildControl(ContainerDefinition definition)
        {
            // As ControlFactory.GetControl(BAForm): the form level control is a page
            ContainerControl control = new PageControl(definition.Guid, ControlFactory.GetControlDefinition(definition));
            AddRenders(control, definition.Renders);
            return control;
        }

        static void AddRenders(ContainerControl control, List<RenderDefinition> renders)
        {
            if (renders == null)
            {
                return;
            }
            foreach (RenderDefinition render in renders)
            {
                control.addControl(ControlFactory.GetContainerControl(render));
            }
        }
    }
}
