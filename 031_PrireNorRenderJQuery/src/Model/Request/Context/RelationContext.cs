using System;
using System.Collections.Generic;
using PrireNor.EntityManager.Entities;

namespace PrireNor.Render.JQuery.Model.Request.Context
{
    /// <summary>
    /// Render Context for Entity Relation Actions
    /// </summary>
    [Serializable]
    class RelationContext : RequestContext
    {
        /// <summary>
        /// Set from "h_xpath"; the builder throws when that key is absent.
        /// </summary>
        private string relationXpath;
        /// <summary>
        /// Not set by the builder; null until assigned.
        /// </summary>
        private BaseEntity _entity;

        /// <summary>
        /// Initializes a new instance of the <see cref="RelationContext"/> class.
        /// </summary>
        /// <param name="contextValues">The context values.</param>
        /// <param name="scopeContext">The scope context.</param>
        public RelationContext(Dictionary<string, object> contextValues, ScopeContext.ScopeContext scopeContext) :
            base(contextValues, scopeContext) { }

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
