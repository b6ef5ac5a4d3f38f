using System;
using PrireNor.Defs;
using Prirenor.Metadata.Process.AdHoc;

namespace PrireNor.Web.Interfaces.AdhocProcesses
{
    /// <summary>
    /// Builds and maintains the data schema of a live process.
    /// </summary>
    public interface ILiveProcessDataSchemaService
    {
        /// <summary>
        /// Produces a data model from form content and returns it as a string.
        /// </summary>
        string CreateDataModel(Guid processId, string formContent);

        /// <summary>
        /// The boolean result reports whether the schema was updated.
        /// </summary>
        bool UpdateSchemaDataModel(Guid processId, AdhocDataSchema schema);

        /// <summary>
        /// Returns the data schema stored for the process.
        /// </summary>
        AdhocDataSchema FindBy(Guid processId);

        /// <summary>
        /// Gets the predefined values.
        /// </summary>
        /// <param name="processGuid">The process unique identifier.</param>
        /// <param name="property">the required property.</param>
        /// <returns></returns>
        string GetPredefinedValues(Guid processGuid, String property);

        /// <summary>
        /// Gets the specific live process entity instance.
        /// </summary>
        /// <param name="instanceId">The instance identifier.</param>
        /// <param name="processGuid">The process unique identifier.</param>
        /// <param name="property">The required property.</param>
        /// <returns>
        /// Instance of Ad Hoc Entity
        /// </returns>
        AdhocEntityInstance GetPredefinedInstance(Guid instanceId, Guid processGuid, String property);
    }
}
