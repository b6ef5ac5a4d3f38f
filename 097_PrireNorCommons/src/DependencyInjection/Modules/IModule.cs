/*
 * Declares modules and submodules, each of which receives an IBinder in Configure. Submodules are
 * passed to IBinder.RegisterSubModule.
 */
namespace PrireNor.Commons.DependencyInjection.Modules
{
    using PrireNor.Commons.DependencyInjection.DependencyInjector;

    public interface IModule
    {
        #region Methods

        void Configure(IBinder binder);

        #endregion
    }

    public interface ISubModule
    {
        #region Methods

        void Configure(IBinder binder);

        #endregion
    }
}
