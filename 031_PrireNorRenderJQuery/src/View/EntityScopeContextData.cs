/*
 * Serializable scope context that identifies an entity by Guid within a numeric scope, with an
 * optional surrogate key. Its setters are internal, so only this assembly fills it.
 */
namespace PrireNor.Render.JQuery.View
{
    using System;

    [Serializable]
    public class EntityScopeContextData : IScopeContextData
    {
        public long IdScope { get; internal set; }

        public Guid IdEntity { get; internal set; }

        public int? SurrogateKey { get; internal set; }
    }
}
