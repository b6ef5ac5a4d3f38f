using System;
using PrireNor.Authentication;
using PrireNor.Render.JQuery.Model.Request.Context;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// UserAdmin form request info data object
    /// </summary>
    [Serializable]
    public class UserAdminFormRequestInfo : RequestInfo
    {
        /// <summary>
        /// The builder sets this to -1 when the form has not been downloaded yet, so -1 means "no
        /// form id".
        /// </summary>
        int _idUserAdminForm; //Represents the id adminform client
        /// <summary>
        /// Null until a form object is assigned.
        /// </summary>
        Prirenor.MD.BusinessEntities.Forms.Form _userAdminForm = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserAdminFormRequestInfo"/> class.
        /// </summary>
        public UserAdminFormRequestInfo(CCredential credential) :
            base(credential)
        {
        }

        /// <summary>
        /// Gets or sets the id adminform client.
        /// </summary>
        /// <value>The idAdminform.</value>
        public int IdUserAdminForm
        {
            get { return _idUserAdminForm; }
            set { _idUserAdminForm = value; }
        }

        /// <summary>
        /// Gets or sets the target adminform client.
        /// </summary>
        /// <value>The adminfom.</value>
        public Prirenor.MD.BusinessEntities.Forms.Form UserAdminForm
        {
            get { return _userAdminForm; }
            set { _userAdminForm = value; }
        }
    }
}
