/*
 * Declares a lazily loaded value: ILazyObject reports through IsLoaded, and the covariant
 * LazyObject<T> adds the Value of type T.
 */
namespace PrireNor.Commons.DependencyInjection.DependencyInjector
{
    #region Interfaces

    public interface ILazyObject
    {
        #region Interface properties

        bool IsLoaded { get; }

        #endregion
    }

    public interface LazyObject<out T> : ILazyObject
        where T : class
    {
        #region Interface properties

        T Value { get; }

        #endregion
    }

    #endregion
}
