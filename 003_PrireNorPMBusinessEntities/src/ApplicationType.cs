namespace PrireNor.PM.BusinessEntities
{
    /// <summary>
    /// The application a model, a persistence manager or a property belongs to.
    /// </summary>
    public enum ApplicationType
    {
        PrireNorStudioModeler,
        PrireNorModeler,
        PrireNorAnalyst,
        PrireNor,
        Modeler,
        ModelerOnLine,
        BPM,
        BPO,
        BusinessActivityMonitorBAM,
        Console,
        Designer,
        ProcessDesigner,
        Process,
        I_Process,
        MicrosoftVisio,
        Opa,
        OtherSoftware,
        Outsider,
        Server,
        Slim,
        TorleLinager,
        Web
    }
}
