namespace Prirenor.Scheduler.Framework.Hangfire
{
    /// <summary>
    /// Key of the injector reference factory, which binds no type: the factory is only used
    /// to reach the dependency injector.
    /// </summary>
    public enum FakeEnum
    {
    }
}
