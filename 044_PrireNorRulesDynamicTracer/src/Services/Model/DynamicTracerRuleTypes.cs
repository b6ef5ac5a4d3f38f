namespace PrireNor.Rules.DynamicTracer.Services.Model
{
    /// <summary>
    /// The data type of a traced variable or command parameter. Nothing in the tree names a
    /// member, so none is declared.
    /// </summary>
    public enum DynamicTracerRuleTypeData
    {
    }

    /// <summary>
    /// The kind of a trace message. Nothing in the tree names a member, so none is declared.
    /// </summary>
    public enum DynamicTracerRuleTypeMessage
    {
    }
}
