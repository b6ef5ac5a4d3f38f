namespace PrireNor.WFES.Query.Engine
{
    internal enum EEntityDestinationType
    {
        Ods,
        External,
        CaseQueryAdapter
    }
}
