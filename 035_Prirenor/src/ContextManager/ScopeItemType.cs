namespace PrireNor.ContextManager
{
    /// <summary>
    /// Kinds of scope item definitions (ScopeItemDefinition.getItemType): the numbers
    /// AbstractProcessScope compares with (1 entity, 2 attribute, 3 fact), as 002's ScopeItemType
    /// numbers ENTITY, USERVALUE and FACT.
    /// </summary>
    internal static class ScopeItemType
    {
        public const int ENTITY = 1;
        public const int ATTRIBUTE = 2;
        public const int FACT = 3;
    }
}
