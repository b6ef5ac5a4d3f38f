namespace Prirenor.Debugger
{
    /// <summary>
    /// The debugger state of a rule. No code names a member, so none is declared.
    /// </summary>
    public enum DynamicTracerRuleState
    {
    }
}
