/*
 * Serializable scope context holding an optional case id and an optional work item id.
 */
namespace PrireNor.Render.JQuery.View
{
    using System;

    [Serializable]
    public class CaseScopeContextData : IScopeContextData
    {
        public int? IdCase { get; set; }

        public long? IdWorkItem { get; set; }
    }
}
