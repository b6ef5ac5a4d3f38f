/*
 * Carries one permission result for serialization: whether it was authorized, an id and the
 * permission type.
 */
using Prirenor.MD.BusinessEntities.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PrireNor.Web.Services.Rest.AuthorizationHandler.Model.Response
{
    /// <summary>
    /// Value object for permission
    /// </summary>
    public class PermissionResponseInfo
    {
        #region Property

        public bool Authorized { get; set; }

        public int Id { get; set; }

        /// <summary>
        /// StringEnumConverter makes Json.NET write the enum member's name instead of its numeric
        /// value.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public AuthorizationPermissionType PermissionType { get; set; }

        #endregion Property

        #region Constructor

        public PermissionResponseInfo()
        { }

        #endregion Constructor

        /// <summary>
        /// Read-only and always "OK", so every serialized instance reports this status even when
        /// Authorized is false.
        /// </summary>
        public string Status { get { return "OK"; } }
    }
}
