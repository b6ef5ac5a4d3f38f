namespace PrireNor.WFES.Query.Engine
{
    internal enum EEntityDestinationType
    {
        Ods,
        External,
        CaseQueryAdapter,
        // Names the callers of another version use.
        Local
    }
}
