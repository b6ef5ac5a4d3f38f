using PrireNor.Authorization.BL.Model;

namespace PrireNor.Authorization.Managers
{
    /// <summary>
    /// Provides the web authorization tree.
    /// </summary>
    public interface IWebAuthorizationTreeManager
    {
        /// <summary>
        /// Gets the categories for pages.
        /// </summary>
        /// <returns>Categories node.</returns>
        CategoryNodeAuthorization GetCategoriesForPages();
    }
}
