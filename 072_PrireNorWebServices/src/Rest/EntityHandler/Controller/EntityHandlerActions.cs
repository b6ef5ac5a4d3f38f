using PrireNor.Web.Services.Rest.Base.NamedValue;

namespace PrireNor.Web.Services.Rest.EntityHandler.Controller
{
    /// <summary>
    /// Possible actions to be perform by entity handler
    /// </summary>    
    public enum EntityHandlerActions
    {
        /// <summary>
        /// Retrieves all created entities
        /// </summary>
        [NamedValue("getAllEntities")]
        getAllEntities,

        /// <summary>
        /// Actions for retrieve data
        /// </summary>
        [NamedValue("queryEntityFilteredByDisplayName")]
        queryEntityFilteredByDisplayName,

        /// <summary>
        /// Actions for retrieve data to instantiate the control Tree
        /// </summary>
        [NamedValue("queryTreeEntityData")]
        queryTreeEntityData,

        /// <summary>
        /// Retrieves all administrable created entities
        /// </summary>
        [NamedValue("getAdministrableEntities")]
        getAdministrableEntities,

        /// <summary>
        /// Retrieves all the entities available in prirenor
        /// </summary>
        [NamedValue("entitiesList")]
        entitiesList,

        /// <summary>
        /// Get file content
        /// </summary>
        [NamedValue("getFileContent")]
        getFileContent
    }
}
