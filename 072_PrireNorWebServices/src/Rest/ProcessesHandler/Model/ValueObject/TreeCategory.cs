using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// Class that represents a category with its child categories
    /// </summary>
    public class TreeCategory
    {
        /// <summary>
        /// The children are CategoryInfo items, not TreeCategory, so this type holds one level of
        /// nesting; deeper levels rely on CategoryInfo.CategoryInfoList.
        /// </summary>
        private CategoryInfo _categoryInfo;
        private List<CategoryInfo> _childsCategory;

        /// <summary>
        /// Category info 
        /// </summary>
        public CategoryInfo CategoryInfo
        {
            get
            {
                return _categoryInfo;
            }
            set
            {
                _categoryInfo = value;
            }
        }

        /// <summary>
        /// List of categories
        /// </summary>
        public List<CategoryInfo> ChildsCategory
        {
            get { return _childsCategory; }
            set { _childsCategory = value; }
        }

        /// <summary>
        /// Constructor without params
        /// </summary>
        public TreeCategory()
        {
        }

        /// <summary>
        /// Constructo with params
        /// </summary>
        public TreeCategory(CategoryInfo categoryInfo, List<CategoryInfo> childsCategory)
        {
            // Stores the given references; a null child list stays null.
            _categoryInfo = categoryInfo;
            _childsCategory = childsCategory;
        }
    }
}
