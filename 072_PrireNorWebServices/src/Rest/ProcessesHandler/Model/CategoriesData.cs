/*
 * Holds a category tree keyed by application, together with a grouping flag and a parent category
 * id. The class only stores these values and does no grouping or filtering itself.
 */
using System.Collections.Generic;
using PrireNor.Authentication;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model.Response;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model
{
    /// <summary>
    /// Class that represents the categories organized by application
    /// </summary>
    public class CategoriesData
    {
        /// <summary>
        /// Each application key maps to its list of top-level TreeCategory entries.
        /// ApplicationInfoVO does not override equality, so lookups match the same instance, not an
        /// equal Id.
        /// </summary>
        private Dictionary<ApplicationInfoVO, List<TreeCategory>> _processTree;
        private bool _groupByApplication;
        /// <summary>
        /// Defaults to 0 when never set; this class gives 0 no special meaning.
        /// </summary>
        private int _parentCategory;


        /// <summary>
        /// Property for Application List
        /// </summary>
        public Dictionary<ApplicationInfoVO, List<TreeCategory>> ProcessTree
        {
            get
            {
                return _processTree;
            }
            set
            {
                _processTree = value;
            }
        }


        public bool GroupByApplication
        {
            get { return _groupByApplication; }
            set { _groupByApplication = value; }
        }


        /// <summary>
        /// Parent category
        /// </summary>
        public int ParentCategory
        {
            get { return _parentCategory; }
            set { _parentCategory = value; }
        }
    }
}
