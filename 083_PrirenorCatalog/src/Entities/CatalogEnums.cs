/*
 * Shared enumerations and response field names for the catalog client: which client and
 * environment is running, which catalog backend is used, how far cloning reaches, HTTP verbs for
 * requests, and JSON property names.
 */
namespace Prirenor.Catalog.Entities
{
    public enum CatalogClientType
    {
        /// <summary>
        /// Values start at 1, so an unset field (0) matches no named client.
        /// </summary>
        Modeler = 1,
        Studio = 2,
        Engine = 3,
        CollaborationTools = 4,
        ManagementConsole = 5,
        Cloud = 6,
        FileCatalog = 7,
        Client = 8,
    }

    public enum CatalogEnvironment
    {
        /// <summary>
        /// Implicit values 0 to 2 make Development the default of an unset field.
        /// </summary>
        Development,
        Test,
        Production
    }

    public enum CatalogType
    {
        /// <summary>
        /// Catalog2 kinds come first; the Catalog3 kinds split by desktop or web and by cloud or
        /// on-premise.
        /// </summary>
        Catalog2Local,
        Catalog2Rest,

        Catalog3DesktopCloud,
        Catalog3DesktopOnPremise,
        Catalog3WebCloud,
        Catalog3WebOnPremise,
    }

    public enum CloneLevel
    {
        /// <summary>
        /// Children is the default level that ICatalogQLClientServices.CloneObjects uses.
        /// </summary>
        Children,
        DeployOnParent,
        OnlyInput
    }

    public enum RequestMethod
    {
        GET,
        POST,
        PUT,
        DELETE
    }

    /// <summary>
    /// Being const, these strings are copied into calling code at compile time.
    /// </summary>
    public struct ResponseConstants
    {
        public const string ChildrenPropertyName = "children";
        public const string ContentPropertyName = "content";
        public const string ContentStringPropertyName = "contentAsString";
        public const string IdPropertyName = "id";
        public const string NamePropertyName = "name";
        public const string ParentIdPropertyName = "parentId";
        public const string PointerIdPropertyName = "pointerId";
        public const string ReferencesPropertyName = "references";
        public const string TargetIdPropertyName = "targetId";
        public const string TypePropertyName = "type";
        public const string DeployOnParentPropertyName = "deployOnParent";
        public const string ModifiedByUserPropertyName = "modifiedByUser";
        public const string ModifiedDatePropertyName = "modifiedDate";
        /// <summary>
        /// IsSystem and IsInProduction lack the PropertyName suffix but hold JSON property names
        /// like the rest.
        /// </summary>
        public const string IsSystem = "isSystem";
        public const string IsInProduction = "isInProduction";
    }

}
