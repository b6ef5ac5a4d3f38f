namespace PrireNor.Rules.DynamicTracer.Services.Model
{
    /// <summary>
    /// The data type of a traced variable or command parameter. No code names a member, so
    /// none is declared.
    /// </summary>
    public enum DynamicTracerRuleTypeData
    {
    }

    /// <summary>
    /// The kind of a trace message. No code names a member, so none is declared.
    /// </summary>
    public enum DynamicTracerRuleTypeMessage
    {
    }
}
