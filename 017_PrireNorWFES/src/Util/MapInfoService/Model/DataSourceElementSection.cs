namespace PrireNor.WFES.Util.MapInfoService.Model
{
    /// <summary>
    /// Names a section of a data source element.
    /// </summary>
    public class DataSourceElementSection
    {
        /// <summary>
        /// Returns the Section name
        /// </summary>
        public string Name { get; set; }
    }
}
