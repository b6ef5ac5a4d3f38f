using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Activity
{
    /// <summary>
    /// Provides the service to map a Activity js object to relational tables
    /// </summary>
    internal interface IActivityJsonObjectToRelationalMapper
    {
        /// <summary>
        /// Builds the activity catalog object to relational.
        /// </summary>
        /// <param name="taskRelational">The task relational.</param>
        /// <param name="activityCatalog">The activity catalog.</param>
        /// <param name="jsonObject">The json object.</param>
        void BuildActivityCatalogObjectToRelational(TaskRelational taskRelational, 
            MetaDataCatalogObject activityCatalog, 
            IJsonObject jsonObject);
    }
}
