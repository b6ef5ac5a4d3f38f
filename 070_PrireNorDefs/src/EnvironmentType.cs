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
        // A web-service environment, which the remote cache syncs every minute (050 CRemoteCache)
        WEB_SERVICE,
        // A developer's own machine (073 EntityBuilder) and a SaaS client (009 CLibraryLoader)
        Local,
        SaaSClient,
        // The standby of a production environment (019 OAuth2Tools)
        BPM_PRODUCTION_STANDBY_ENV,
        // A runtime (non-design) environment (057 AuthorizationManagerService, 035 CEntity)
        Runtime,
        // Names 035 (the entity manager) uses.
        StateFull,
        RelationalDatabase,
        // A plug-in environment (017 CProcessManager)
        Plugin,
        // Environments the work portal's login/logoff pages (042) test
        ClickOnce, WLS,
        // A business-unit workspace (072 EntityHandlerFacade)
        BusinessUnit
    }
}
