using Prirenor.Injection.MapFactory;
using System.Runtime.CompilerServices;
using Prirenor.UtilCommon;


namespace Prirenor.Injection.MapKeys
{
    /// <summary>
    /// Non generic base of every key value mapping
    /// </summary>
    public interface IKeyTypeMapping
    {
    }

    /// <summary>
    /// Interface for key value mapping
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TObject"></typeparam>
    public interface IKeyTypeMapping<TKey, TObject> : IKeyTypeMapping
    {
        /// <summary>
        /// Gets a <see cref="KeyTypeMap{TKey,TObject}"/> which describe the mapping
        /// </summary>
        /// <returns></returns>
        KeyTypeMap<TKey, TObject> GetKeyTypeMapping();
    }
}
