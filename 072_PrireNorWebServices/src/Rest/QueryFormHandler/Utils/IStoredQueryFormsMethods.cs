using System;
using System.Collections.Generic;

using Prirenor.BusinessEntities.Forms;

namespace PrireNor.Web.Services.Rest.QueryFormHandler.Utils
{
    /// <summary>
    /// Internal storage access for saved query forms.
    /// </summary>
    internal interface IStoredQueryFormsMethods
    {
        /// <summary>
        /// Gets the stored query forms.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="queryFormsSharedWithMe">The query forms shared with me.</param>
        /// <returns></returns>
        List<StoredQueryForm> GetStoredQueryForms(int userId,
            out Lazy<List<int>> queryFormsSharedWithMe);

        /// <summary>
        /// Creates the or update stored query form.
        /// </summary>
        /// <param name="storedQueryForm">The stored query form.</param>
        /// <returns></returns>
        int CreateOrUpdateStoredQueryForm(StoredQueryForm storedQueryForm);

        /// <summary>
        /// Call this after changing a user's saved queries, so the cached global query list for
        /// idUser is not stale.
        /// </summary>
        void CleanGlobalQueryCache(int idUser);
    }
}
