namespace PrireNor.WFES.Util
{
	/// <summary>
    /// This class is used for calling from the execution exit properties
	/// </summary>
	internal class TempData
	{
        /// <summary>
        /// Holds the map data for the execution exit properties.
        /// </summary>
        public MapInfoData map;
	}
}
