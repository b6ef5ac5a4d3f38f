namespace Prirenor.Metadata.Connectors
{
    /// <summary>
    /// The kind of a connector action; the connectors manager factory picks the manager by it.
    /// </summary>
    public enum ActionType
    {
        Custom,
        Rest,
        Synchronous,
        Asynchronous,
        Outbound,
        CustomAction,
        RestAction,
        ExcelAction
    }
}
