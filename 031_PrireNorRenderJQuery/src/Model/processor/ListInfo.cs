/*
 * Carries the parsed options of an entity list request: the entity, the columns to show, the row
 * order, whether disabled elements are included and a filter. ProcessorUtil.GetListInfo fills it
 * from JSON. Columns has no setter, so callers add to the list created with the object, while
 * OrderColumns can be replaced.
 */
using System.Collections.Generic;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Metadata.Entities;

namespace PrireNor.Render.JQuery.Model.Processor
{
    /// <summary>
    /// Class to parse request of entity list
    /// </summary>
    public class ListInfo
    {
        /// <summary>
        /// Gets or sets the entity.
        /// </summary>
        /// <value>The entity.</value>
        private int _idEntity;
        public int IdEntity
        {
            get { return _idEntity; }
            set { _idEntity = value; }
        }

        /// <summary>
        /// Columns to show in the list
        /// </summary>
        /// <value>The columns.</value>
        private List<string> _columns = new List<string>();
        /// <summary>
        /// Never null: the list is created with the object and cannot be replaced, so items are
        /// appended in request order.
        /// </summary>
        public List<string> Columns
        {
            get { return _columns; }
        }

        /// <summary>
        /// Columns to use in order
        /// </summary>
        /// <value>The order columns.</value>
        private List<SortColumn> _orderColumns = new List<SortColumn>();
        /// <summary>
        /// Starts empty; unlike Columns, the setter can replace the whole list.
        /// </summary>
        public List<SortColumn> OrderColumns
        {
            get { return _orderColumns; }
            set { _orderColumns = value; }
        }

        /// <summary>
        /// Includes or no the elements that are disableds
        /// </summary>
        /// <value><c>true</c> if [include disabled]; otherwise, <c>false</c>.</value>
        private bool _includeDisabled;
        public bool IncludeDisabled
        {
            get { return _includeDisabled;} 
            set{ _includeDisabled = value;}
        }

        /// <summary>
        /// filter
        /// </summary>
        /// <value>The filter.</value>
        private string _filter;
        public string Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }
    }
}
