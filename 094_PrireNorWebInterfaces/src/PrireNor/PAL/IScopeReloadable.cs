namespace PrireNor.PAL
{
    /// <summary>
    /// A scope that can read its base entity again from the store (031's refresh of an entity form).
    /// </summary>
    public interface IScopeReloadable
    {
        void ReloadBaseEntity();
    }
}
