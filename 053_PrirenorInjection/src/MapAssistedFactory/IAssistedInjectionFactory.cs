namespace Prirenor.Injection.MapAssistedFactory
{
    /// <summary>
    /// Marker for the factory interfaces of assisted injection; the concrete factory interface
    /// declares its own Create methods and the injector implements them.
    /// </summary>
    public interface IAssistedInjectionFactory
    {
    }

    /// <summary>
    /// Assisted injection factory that builds <typeparamref name="TObject"/> instances
    /// </summary>
    /// <typeparam name="TObject"></typeparam>
    public interface IAssistedInjectionFactory<TObject> : IAssistedInjectionFactory
    {
    }
}
