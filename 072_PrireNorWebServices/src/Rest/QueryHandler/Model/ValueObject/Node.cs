using System;
using System.Collections.Generic;
using Prirenor.MD.Services.QueryForm.Entities;
using PrireNor.Web.Interfaces.Forms.Model;

namespace PrireNor.Web.Services.Rest.QueryHandler.Model.ValueObject
{
    /// <summary>
    /// Menu tree node. Properties, Children and ContextEntity are created on first read, so
    /// serialising any node emits all three, with an empty Children list for leaves.
    /// </summary>
    public class Node
    {

        List<Node> _children;
        Entity _entity;
        Properties _properties;

        /// <summary>
        /// Node identifier
        /// </summary>
        public Guid IdNode { get; set; }

        /// <summary>
        /// GuidForm
        /// </summary>
        public Guid GuidForm { get; set; }
        
        /// <summary>
        /// Type of query form
        /// </summary>
        /// <example>menu</example>
        public QueryFormType QueryType { get; set; }

        /// <summary>
        /// Context entity
        /// </summary>
        public Guid GuidContextEntity { get; set; }

        /// <summary>
        /// Displayname of the query form
        /// </summary>
        public string DisplayName { get; set; }
        
        /// <summary>
        /// Data for no migrated queryforms
        /// </summary>
        public object DataForNoMigrated { get; set; }

        /// <summary>
        /// Field to determinate if the queryform is editable or not
        /// </summary>
        /// <example>true</example>
        public Boolean Editable { get; set; }

        /// <summary>
        /// Properties
        /// </summary>
        public Properties Properties
        {
            get
            {
                if (this._properties == null) this._properties = new Properties();
                return this._properties;
            }
            set { this._properties = value; }
        }

        /// <summary>
        /// Children
        /// </summary>
        public List<Node> Children
        {
            get
            {
                // A null assigned through the setter is replaced by a new empty list on the next
                // read.
                if (this._children==null) this._children = new List<Node>();
                return this._children;
            }
            set { this._children = value; }
        }

        /// <summary>
        /// Context entity
        /// </summary>
        public Entity ContextEntity
        {
            get
            {
                if (_entity == null) _entity = new Entity();
                return this._entity;
            }
            set { _entity = value; }
        }
    }  
}
