using System;

namespace Prirenor.Persistence.Cache
{

	/// <summary>
	/// Entity cache contract
	/// </summary>
	public interface IEntityCache
	{
		/// <summary>
		/// Pushes an entity to the cache
		/// </summary>
		/// <param name="obj">Object to push</param>
		void Push(Object obj);

		/// <summary>
		/// Removes an entity from the cache
		/// </summary>
		/// <param name="obj">Object to remove</param>
		void Remove(Object obj);

		/// <summary>
		/// Removes an entity from the cache
		/// </summary>
		/// <param name="type">Type of the entity</param>
		/// <param name="id">Id of the entity</param>
		void Remove(Type type, object id);

		/// <summary>
		/// Removes an entity from the cache
		/// </summary>
		/// <typeparam name="T">Type of the entity</typeparam>
		/// <param name="id">Id of the entity</param>
		void Remove<T>(Object id);

		/// <summary>
		/// Returns an instance of type T given the specified key
		/// </summary>
		/// <typeparam name="T">Type of the requested entity</typeparam>
		/// <param name="id">Id of the entity</param>
		/// <returns>Entity found; otherwise null</returns>
		T Get<T>(Object id);

		/// <summary>
		/// Flushes the cache
		/// </summary>
		void Flush();
	}
}
