using System.Collections.Generic;

namespace PrireNor.Render.JQuery.Metadata.Entities
{
    /// <summary>
    /// Class with the necessary information to render a list item
    /// </summary>
    [System.Serializable]
    public class ListItemData
    {
        /// <summary>
        /// Values are kept in insertion order, which is the order of Add calls.
        /// </summary>
        private List<object> _values;

        /// <summary>
        /// Values starts empty, so Add works on a new instance. Assigning Values replaces the list,
        /// and null would make Add fail.
        /// </summary>
        public ListItemData()
        {
            _values = new List<object>();
        }

        public List<object> Values
        {
            get { return _values; }
            set { _values = value; }
        }
        object id;
        public object Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Adds a value
        /// </summary>
        /// <param name="value">Value associated</param>
        public void Add(object value)
        {
            _values.Add(value);
        }
    }

   
}
