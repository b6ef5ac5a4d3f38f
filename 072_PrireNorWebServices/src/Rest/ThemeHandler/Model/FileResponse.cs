using Newtonsoft.Json;

namespace PrireNor.Web.Services.Rest.ThemeHandler.Model
{
    /// <summary>
    /// Upload result sent as JSON: the data URI, whether it passed the checks, and a theme response
    /// code.
    /// </summary>
    public class FileResponse
    {
        [JsonProperty("fileData")]
        public string FileData { get; set; }
        [JsonProperty("isValid")]
        public bool IsValid { get; set; }
        [JsonProperty("messageCode")]
        public int MessageCode { get; set; }
    }
}
