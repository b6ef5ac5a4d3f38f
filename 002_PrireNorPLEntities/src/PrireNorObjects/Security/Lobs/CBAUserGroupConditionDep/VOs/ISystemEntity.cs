namespace PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs
{
    /// <summary> 
    /// Defines a system entity which is actually an entity within a popular table from prirenor dictionary.
    /// Any system entity should use an id and description property to be easily accesed.
    /// </summary>
    public interface ISystemEntity
    {
        /// <summary>
        /// Gets or sets the id of the system entity
        /// </summary>
            int Id { get; set;}
    }
}
