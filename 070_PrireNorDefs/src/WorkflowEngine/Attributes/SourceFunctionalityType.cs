namespace PrireNor.Defs.WorkflowEngine.Attributes
{
    /// <summary>
    /// The functionality a delegation lookup comes from; passed where a workflow class id is taken
    /// (101 CUserManager), so Undefined is 0, the "any class" value other callers pass.
    /// </summary>
    public static class SourceFunctionalityType
    {
        public const int Undefined = 0;
    }
}
