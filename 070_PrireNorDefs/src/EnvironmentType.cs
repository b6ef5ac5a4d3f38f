namespace PrireNor.Defs
{
    /// <summary>
    /// Values are not consecutive, so any check that treats them as an ordered scale has to compare
    /// the numbers.
    /// </summary>
    public enum EnvironmentType
    {
        DEVELOPMENT = 1, 
        TEST = 3,
        STAGING = 5,
        PRODUCTION = 8,
        // A web-service environment, which the remote cache syncs every minute (050 CRemoteCache); number not known from the tree
        WEB_SERVICE,
        // A developer's own machine (073 EntityBuilder) and a SaaS client (009 CLibraryLoader); numbers not known from the tree
        Local,
        SaaSClient,
        // The standby of a production environment (019 OAuth2Tools); number not known from the tree
        BPM_PRODUCTION_STANDBY_ENV,
        // A runtime (non-design) environment (057 AuthorizationManagerService, 035 CEntity); number not known from the tree
        Runtime,
        // Names 035 (the entity manager) uses that this enum lacked; NUMBERS NOT FROM THE TREE.
        StateFull,
        RelationalDatabase,
        // A plug-in environment (017 CTorleLinager); number not known from the tree
        Plugin,
        // Environments the work portal's login/logoff pages (042) test; numbers not known from the tree
        ClickOnce, WLS,
        // A business-unit workspace (072 EntityHandlerFacade); number not known from the tree
        BusinessUnit
    }
}
