using System;
using PrireNor.Authentication;
using PrireNor.EntityManager.Entities;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Request Info for the Entity Relation Action
    /// </summary>
    [Serializable]
    class RelationRequestInfo : RequestInfo
    {
        /// <summary>
        /// Null when the client sent no "h_xpath".
        /// </summary>
        private string relationXpath;
        /// <summary>
        /// Not set by the relation builder; null until assigned elsewhere.
        /// </summary>
        private BaseEntity _entity;

        /// <summary>
        /// Initializes a new instance of the <see cref="RelationRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        public RelationRequestInfo(CCredential credential) :
            base(credential)
        {
        }

        /// <summary>
        /// Xpath of the entity relation
        /// </summary>
        public string RelationXpath
        {
            get { return relationXpath; }
            set { relationXpath = value; }
        }

        /// <summary>
        /// Entity of the relation
        /// </summary>
        public BaseEntity Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }
    }
}
