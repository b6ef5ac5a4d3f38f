namespace Prirenor.MD.Services.Utilities
{
    /// <summary>
    /// Source kinds of an entity as stored in ENTITY.entSrcType (Entity.SourceType is an int).
    /// Special entities read their default resources through their external key source
    /// (EntitiesMultilanguageFacade). Special takes the
    /// value after PrireNor.Defs.EntitySourceType's last (ClassInterface = 3).
    /// </summary>
    internal static class EnumEntitySource
    {
        public const int Special = 4;
    }
}
