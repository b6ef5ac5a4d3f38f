/*
 * Serializable context for a start scope: its id, its parent scope id, an optional entity Guid and
 * an optional workflow class id.
 */
namespace PrireNor.Render.JQuery.View
{
    using System;

    [Serializable]
    public class StartScopeContextData : IScopeContextData
    {
        public long IdScope { get; internal set; }
        public Guid? IdEntity { get; set; }
        public int? IdWfClass { get; internal set; }

        public long IdParentScope { get; internal set; }
    }
}
