/*
 * Serializable snapshot of a page cache. It holds the id, the scope context, the form description,
 * per-control data, context values and the creation request's parameters and action. The parent is
 * referenced by id rather than by object.
 */
namespace PrireNor.Render.JQuery.View
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;

    /// <summary>
    /// Page Cache serializable data
    /// </summary>
    [Serializable]
    public class PageCacheData
    {
        public string Id { get; set; }

        public IScopeContextData ScopeContextData { get; internal set; }

        public FormDescription FormDescription { get; set; }

        public List<ControlData> ControlData { get; set; }

        public Dictionary<string, object> ContextValues { get; internal set; }

        public string ParentPageCacheId { get; internal set; }

        public NameValueCollection CreationParameters { get; internal set; }

        public string CreationAction { get; internal set; }
    }
}
