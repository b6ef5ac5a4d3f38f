using System.Collections.Generic;
using PrireNor.Web.Services.Rest.ApplicationHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Rest.ApplicationHandler.Model
{
    /// <summary>
    /// Manage the Information related by the Categories Object
    /// </summary>
    public class CategoriesData
    {
        /// <summary>
        /// Process tree grouped by application; each application maps to its own list of
        /// categories.
        /// </summary>
        private Dictionary<ApplicationInfoVO, List<TreeCategory>> _processTree;
        private bool _groupByApplication;
        /// <summary>
        /// Id of the category whose children are being described.
        /// </summary>
        private int _parentCategory;

        /// <summary>
        /// Get or Set the processTree
        /// </summary>
        public Dictionary<ApplicationInfoVO, List<TreeCategory>> ProcessTree
        {
            get { return _processTree; }
            set { _processTree = value; }
        }

        /// <summary>
        /// Get or Set the Group By
        /// </summary>
        public bool GroupByApplication
        {
            get { return _groupByApplication; }
            set
            {
                _groupByApplication = value;
            }
        }

        /// <summary>
        /// Get or Set the fatherCategories
        /// </summary>
        public int ParentCategory
        {
            get { return _parentCategory; }
            set { _parentCategory = value; }
        }
    }
}
