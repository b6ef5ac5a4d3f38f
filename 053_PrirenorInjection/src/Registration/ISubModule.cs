namespace Prirenor.Injection.Registration
{
    /// <summary>
    /// Partition the logic registration by Modulaes
    /// For each module, you could define 
    /// </summary>
    public interface ISubModule
    {
        /// <summary>
        /// Called with a binder so each module adds its own registrations.
        /// </summary>
        void Configure(IBinder binder);
    }
}
