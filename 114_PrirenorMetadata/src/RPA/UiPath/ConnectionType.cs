namespace Prirenor.Metadata.RPA.UiPath
{
    /// <summary>
    /// Where the UiPath Orchestrator of a connection runs.
    /// </summary>
    public enum ConnectionType
    {
        OnPremise,
        Cloud,
        UiPathAutomationCloud
    }
}
