namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Constant
{
    /// <summary>
    /// List the type of definition of a interface.
    /// 
    /// Soa: This value represents a web service.
    /// Component: This value represents a .dll assembly.
    /// </summary>
    public enum InterfaceTypeDefinition
    {
        /// <summary>
        /// Only 1 and 2 are named; 0 or any other int cast to this type is not a known interface
        /// kind.
        /// </summary>
        SOA = 1,
        Component = 2
    }
}
