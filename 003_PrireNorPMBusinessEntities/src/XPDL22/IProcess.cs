namespace PrireNor.PM.BusinessEntities.XPDL22
{
    /// <summary>
    /// What a workflow process and an activity set share: the flow they hold.
    /// </summary>
    public interface IProcess
    {
        Activities Activities { get; set; }

        DataObjects DataObjects { get; set; }

        DataStoreReferences DataStoreReferences { get; set; }

        Transitions Transitions { get; set; }

        DataAssociations DataAssociations { get; set; }
    }
}
