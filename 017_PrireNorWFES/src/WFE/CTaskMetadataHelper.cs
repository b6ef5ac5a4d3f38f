using Prirenor.Injection;
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Process.Catalog;
using PrireNor.Cache;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.WFE
{
    /// <summary>
    /// Reads task settings from the JSON content of the task's flow element catalog, fetched
    /// through the global cache.
    /// </summary>
    public static class CTaskMetadataHelper
    {
        private const string RUNTIME = "runtime";
        private const string DESCRIPTION = "description";

        /// <summary>
        /// Validates if the boolean property of a task is enabled
        /// </summary>
        public static bool GetBooleanPropertyValueFromTask(Guid idTask, string propertyName)
        {
            // A missing runtime section or property counts as false, not as an error.
            var property = GetTaskRuntimeValue(idTask, propertyName);
            if (property != null && Convert.ToBoolean(property.Value))
            {
                return true;
            }
            return false;
        }

        public static string GetDescription(Guid idTask)
        {
            // A missing description becomes an empty string, so callers never get null.
            return GetPropertyValue<string>(idTask, DESCRIPTION) ?? String.Empty;
        }

        /// <summary>
        /// Gets the flow element catalog and returns the value for the corresponding property
        /// </summary>
        public static T GetPropertyValue<T>(Guid idTask, string propertyName)
        {
            return GetTaskObject(GetCatalogTask(idTask)).Value<T>(propertyName);
        }

        /// <summary>
        /// Gets the runtime property of a task with the corresponding name
        /// </summary>
        private static JProperty GetTaskRuntimeValue(Guid idTask, string propertyName)
        {
            return GetProperty(GetTaskObject(GetCatalogTask(idTask)).Value<JObject>(RUNTIME), propertyName);
        }

        /// <summary>
        /// Gets the catalog for the corresponding task
        /// </summary>
        private static FlowElementCatalog GetCatalogTask(Guid taskId)
        {
            // The cache key lower-cases the guid, so every form of the same id maps to one entry.
            return CCacheManager.GlobalCache.AddOrGetData<FlowElementCatalog>("TSK", $"TSK_CAT{taskId.ToString().ToLower()}", () =>
            ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<FlowElementCatalog>(taskId, LoadType.FullLoad));
        }

        /// <summary>
        /// Maps the catalog content to an JObject
        /// </summary>
        private static JObject GetTaskObject(FlowElementCatalog catalogTask)
        {
            // A missing catalog gives an empty object, so lookups on it return null instead of
            // throwing.
            return catalogTask == null ? new JObject() : (JObject)JsonConvert.DeserializeObject(catalogTask.Content);
        }

        /// <summary>
        /// Return the JProperty of the token runtime with corresponding name
        /// </summary>
        private static JProperty GetProperty(JObject runtime, string property)
        {
            return runtime != null && runtime.HasValues ? runtime.Property(property) : null;
        }

    }
}
