namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs
{
    /// <summary>
    /// Possible values to define MaxOccurs in an instance of a xml element
    /// </summary>
    public enum MaxOccurs
    {
        /// <summary>
        /// None is 0, so a new or unset field of this type defaults to None.
        /// </summary>
        None = 0,
        One = 1,
        Unbounded = 2
    }
}
