namespace PrireNor.PM.BusinessEntities.Documentation
{
    /// <summary>
    /// Which logo the generated documentation shows.
    /// </summary>
    public enum DocumentationLogoType
    {
        None,
        Default,
        Custom
    }
}
