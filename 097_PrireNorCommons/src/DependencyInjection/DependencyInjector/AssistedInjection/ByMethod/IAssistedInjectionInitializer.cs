namespace PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByMethod
{
    /// <summary>
    /// Marker for initializer interfaces: each declares initialization methods whose
    /// implementation the injector supplies (see AssistedInitializerProvider).
    /// </summary>
    public interface IAssistedInjectionInitializer
    {
    }
}
