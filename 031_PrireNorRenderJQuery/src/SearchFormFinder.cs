using System;
using PrireNor.Render.JQuery.Model.Controls;

namespace PrireNor.Render.JQuery
{
    /// <summary>
    /// Looks up a search form on a control by its id.
    /// </summary>
    class SearchFormFinder
    {
        /// <summary>
        /// Finds the <see cref="SearchForm" /> given its guid.
        /// </summary>
        /// <param name="searchControl">The search control.</param>
        /// <param name="idSearchForm">The id search form.</param>
        /// <returns></returns>
        internal static SearchForm FindSearchForm(BasicControl searchControl, String idSearchForm)
        {
            if (idSearchForm == null)
            {
                // we must validate is an id

                throw new Exception("The p_searchForm parameter was not specified.");
            }

            // we must look for the corresponding form
            foreach (var currentSearchForm in searchControl.SearchForms)
            {
                // Comparison is exact and case-sensitive, and the first match wins when ids
                // repeat.
                if (currentSearchForm.GuidSearchForm.Equals(idSearchForm))
                {
                    return currentSearchForm;
                }
            }

            return null;
        }
    }
}
