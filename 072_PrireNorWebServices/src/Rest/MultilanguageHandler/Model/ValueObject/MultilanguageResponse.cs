namespace PrireNor.Web.Services.Rest.MultilanguageHandler.Model.ValueObject
{
    using System;

    /// <summary>
    /// Class multilanguage response.
    /// </summary>
    [Serializable]
    public class MultilanguageResponse
    {
        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// Gets or sets the message infomation.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the detail infomation.
        /// </summary>
        public string Detail { get; set; }
    }
}
