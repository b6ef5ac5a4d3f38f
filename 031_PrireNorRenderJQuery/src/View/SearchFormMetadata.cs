/*
 * Immutable description of a search form request: the entity, the output xpaths, the default
 * filter, the container xpath and optional case and work item ids. PageCache keeps it under
 * "SearchForm".
 */
namespace PrireNor.Render.JQuery.View
{
    using System;
    using System.Collections.Generic;
    [Serializable]
    public class SearchFormMetadata
    {
        public SearchFormMetadata(string IdEntity, List<string> OutputXPaths, string DefaultFilter, string XPathContainer, int? IdCase, long? IdWorkitem)
        {
            this.IdEntity = IdEntity;
            // The list is stored by reference, so later changes made to it by the caller show
            // through OutputXPaths.
            this.OutputXPaths = OutputXPaths;
            this.DefaultFilter = DefaultFilter;
            this.XPathContainer = XPathContainer;
            this.IdCase = IdCase;
            IdWorkItem = IdWorkitem;
        }

        public string IdEntity { get; private set; }
        public int? IdCase { get; private set; }

        public long? IdWorkItem { get; private set; }

        public IReadOnlyList<string> OutputXPaths { get; private set; }
        public string DefaultFilter { get; private set; }
        public string XPathContainer { get; private set; }
    }
}
