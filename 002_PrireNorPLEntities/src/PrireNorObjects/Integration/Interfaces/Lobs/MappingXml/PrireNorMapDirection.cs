namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml
{
    /// <summary>
    /// Possible values for a mapping direction 
    /// </summary>
    public enum PrireNorMapDirection
    {
        /// <summary>
        /// Initial value of directionvalue
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Direction of the Mapping definition
        /// </summary>
        FromPrireNor = 1, 

        /// <summary>
        /// Direction of the Mapping definition
        /// </summary>
        ToPrireNor = 2  
    }
}
