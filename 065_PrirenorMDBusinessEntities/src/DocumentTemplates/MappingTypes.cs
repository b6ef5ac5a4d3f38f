namespace Prirenor.MD.BusinessEntities.DocumentTemplates
{
    /// <summary>
    /// Enum that stores all mapping types
    /// </summary>
    public enum MappingTypes
    {
        /// <summary>
        /// 0 is the default, so an unset mapping type is treated as String.
        /// </summary>
        String = 0,
        Table = 1,
        List = 2,
        Image = 3,
        Special = 4,
        None = 5
    }
}
