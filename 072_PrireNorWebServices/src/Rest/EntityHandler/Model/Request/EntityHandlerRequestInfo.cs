#region Header

// <summary>Entity Handler Request Info Model</summary>

#endregion

#region Using

using PrireNor.Authentication;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.EntityHandler.Controller;

using System.Globalization;
using System.Web;
using Prirenor.MD.BusinessEntities.Security;

#endregion

namespace PrireNor.Web.Services.Rest.EntityHandler.Model.Request
{
    /// <summary>
    /// Carries one entity handler request. The action is fixed at construction, and the other
    /// values are set afterwards: entity id, filter, permission to check, two flags, and the
    /// optional parent id, surrogate key and upload id. The base class receives the HTTP context,
    /// credential and locale.
    /// </summary>
    public class EntityHandlerRequestInfo : BaseRequestInfo
    {
        #region Properties

        private EntityHandlerActions _action;
        public EntityHandlerActions Action
        {
            get { return _action; }
            set { _action = value; }
        }

        private int _idEntity;
        public int IdEntity
        {
            get { return _idEntity; }
            set { _idEntity = value; }
        }

        private string _filter;
        public string Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }

        /// <summary>
        /// Holds the enum's zero value until a caller sets it.
        /// </summary>
        private Prirenor.MD.BusinessEntities.Security.AuthorizationPermissionType _requestedPermission;
        public Prirenor.MD.BusinessEntities.Security.AuthorizationPermissionType RequestedPermission
        {
            get { return _requestedPermission; }
            set { _requestedPermission = value; }
        }

        /// <summary>
        /// IncludeParentInformation and LocalizeValules both start false.
        /// </summary>
        private bool _includeParentInformation;
        public bool IncludeParentInformation
        {
            get { return _includeParentInformation; }
            set { _includeParentInformation = value; }
        }

        private bool _localizeValules;
        public bool LocalizeValules
        {
            get { return _localizeValules; }
            set { _localizeValules = value; }
        }

        /// <summary>
        /// ParentEntityId, SurrogateKey and UploadId are nullable, so null means not supplied.
        /// IdEntity, by contrast, is a plain int that is 0 until set.
        /// </summary>
        private int? parentEntityId;
        public int? ParentEntityId
        {
            get { return parentEntityId; }
            set { parentEntityId = value; }
        }


        private long? surrogateKey;
        public long? SurrogateKey
        {
            get { return surrogateKey; }
            set { surrogateKey = value; }
        }

        private int? uploadId;
        public int? UploadId
        {
            get { return uploadId; }
            set { uploadId = value; }
        }
        
        #endregion

        #region Constructor

        /// <summary>
        /// Only the action is stored here. Every other property keeps its default (0, null or
        /// false) until assigned.
        /// </summary>
        public EntityHandlerRequestInfo(HttpContext context, CCredential credential, CultureInfo i18nLocale, EntityHandlerActions action)
            : base(context, credential, i18nLocale)
        {
            _action = action;
        }
        #endregion

    }
}
