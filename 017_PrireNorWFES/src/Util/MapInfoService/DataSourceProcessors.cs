namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Defines the available processor implementations to process a data source  element
    /// </summary>
    public enum DataSourceProcessors
    {
        /// <summary>
        /// Each value names a processor implementation that handles a data source element.
        /// </summary>
        PrirenorSource,
        ExternSystemSource,
        ConcatFunction,
        ConstantFunciton,
        SubstringFunction,
        None
    }
}
