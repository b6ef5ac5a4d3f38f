namespace PrireNor.Render.JQuery.Model.Response
{
    /// <summary>
    /// Contains the offline parameters info that will be used
    /// to create an offline resources response
    /// </summary>
    public class OfflineParameters
    {
        /// <summary>
        /// True if the response should be offline, false if should be online
        /// </summary>
        public bool IsOfflineMode { get; set; }

        /// <summary>
        /// The device type
        /// </summary>
        public string DeviceType { get; set; }

        /// <summary>
        /// The device code
        /// </summary>
        public string DeviceCode { get; set; }
    }
}
