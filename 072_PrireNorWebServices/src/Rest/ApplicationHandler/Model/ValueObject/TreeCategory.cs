/*
 * Pairs one category with an optional list of child categories, held in mutable properties that do
 * no checks. The process tree builder creates one of these for each category it keeps and groups
 * them under their application.
 */
namespace PrireNor.Web.Services.Rest.ApplicationHandler.Model.ValueObject
{
    #region Namespaces

    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Represents information of a category of the Workflow Studio tree
    /// </summary>
    public class TreeCategory
    {
        #region Internal Member 

        private CategoryInfo _categoryInfo;
        private List<CategoryInfo> _childsCategory;

        #endregion

        #region Properties

        public CategoryInfo CategoryInfo
        {
            get { return _categoryInfo; }
            set { _categoryInfo = value; }
        }

        public List<CategoryInfo> ChildsCategory
        {
            get { return _childsCategory; }
            set { _childsCategory = value; }
        }

        #endregion

        #region Constructors

        public TreeCategory()
        {
        }

        /// <summary>
        /// Stores both references as given, without copying them. The tree builder passes null for
        /// the children, so code that reads ChildsCategory must allow for null.
        /// </summary>
        public TreeCategory(CategoryInfo categoryInfo, List<CategoryInfo> childsCategory) 
        {
            this.CategoryInfo = categoryInfo;
            this.ChildsCategory = childsCategory;
        }

        #endregion
    }
}
