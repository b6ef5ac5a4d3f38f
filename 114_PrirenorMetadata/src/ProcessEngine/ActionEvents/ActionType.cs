namespace Prirenor.Metadata.ProcessEngine.ActionEvents
{
    /// <summary>
    /// What an event action runs. Only the members the tree names are declared; the numbers are not
    /// known from the tree.
    /// </summary>
    public enum ActionType
    {
        Rule,
        BaseRule,
        Policy,
        Letter,
        ShowMessage,
        InterfaceSingle,
        InterfaceBackground,
        DocumentTemplate,
        ConnectorsLib,
        AdaptiveConnectors,
        SAPConnector,
        SapCloudConnector,
        FormsRecognizer,
        Pipeline,
        Finalize
    }
}
