namespace PrireNor.WFES.Util.MapInfoService.Model
{
    /// <summary>
    /// Defines the possible Data Source Types
    /// </summary>
    public enum DataSourceTypes
    {
        /// <summary>
        /// The numbers are given explicitly, so keep them stable for stored mappings.
        /// </summary>
        PrirenorModel = 0,
        ExternSystem = 1,
        Function = 2
    }
}
