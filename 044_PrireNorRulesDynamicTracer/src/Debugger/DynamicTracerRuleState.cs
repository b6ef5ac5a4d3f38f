namespace Prirenor.Debugger
{
    /// <summary>
    /// The debugger state of a rule. Nothing in the tree names a member, so none is declared.
    /// </summary>
    public enum DynamicTracerRuleState
    {
    }
}
