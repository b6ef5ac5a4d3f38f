using System;
using System.Collections;
using PrireNor.EntityManager.Entities;

namespace PrireNor.Render.View
{
    /// <summary>
    /// One item of a list: its key and the attribute values shown for it.
    /// </summary>
    [Serializable]
    public class ItemValueTO
    {
        private Hashtable _values = new Hashtable();

        public object Key { get; set; }

        public Hashtable Values
        {
            get { return this._values; }
        }

        /// <summary>
        /// Gets the value of an attribute, or null when the item has none.
        /// </summary>
        public object GetValue(string attribute)
        {
            return attribute == null ? null : this._values[attribute];
        }
    }

    /// <summary>
    /// One row of a grid: the id of its entity, whose values are read by xpath.
    /// </summary>
    public class RowItemValueTO
    {
        private BaseEntity _entity;

        public RowItemValueTO(BaseEntity entity)
        {
            this._entity = entity;
        }

        public long Key
        {
            get { return this._entity.getId(); }
        }

        /// <summary>
        /// Gets the value at the xpath, relative to the row's entity.
        /// </summary>
        public object GetValue(string xpath)
        {
            return this._entity.getXPath(xpath);
        }
    }
}
