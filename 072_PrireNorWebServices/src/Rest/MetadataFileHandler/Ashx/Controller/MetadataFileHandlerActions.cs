using PrireNor.Web.Services.Rest.Base.NamedValue;

namespace PrireNor.Web.Services.Rest.MetadataFileHandler.Ashx.Controller
{
    /// <summary>
    /// Action names for the metadata file handler. The string viewECMFile also appears in
    /// MetadataHandlerActions.
    /// </summary>
    public enum MetadataFileHandlerActions
    {
        /// <summary>
        /// Download an ECM Metadata file.
        /// </summary>
        [NamedValue("viewECMFile")]
        viewECMFile = 0
    }
}
