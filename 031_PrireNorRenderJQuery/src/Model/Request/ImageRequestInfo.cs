/*
 * Serializable request data for image actions. Besides the credential passed to the base request,
 * it carries a relation xpath and an entity. The builder fills only the xpath; the entity stays
 * null unless a caller sets it.
 */
using System;
using PrireNor.Authentication;
using PrireNor.EntityManager.Entities;

namespace PrireNor.Render.JQuery.Model.Request
{
    [Serializable]
    internal class ImageRequestInfo : RequestInfo
    {
        private string relationXpath = null;

        public ImageRequestInfo(CCredential credential)
            : base(credential) 
        { }

        #region Properties

        public string RelationXpath
        {
            get { return relationXpath; }
            set { relationXpath = value; }
        }

        private BaseEntity _entity = null;

        public BaseEntity Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }

        #endregion
    }
}
