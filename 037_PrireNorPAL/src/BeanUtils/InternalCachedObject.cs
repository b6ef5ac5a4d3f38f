using System;

namespace PrireNor.PAL.BeanUtils
{
	/// <summary>
	/// A cached bean. It's used internally in the ObjectCacheManager.
	/// </summary>
	/// <seealso cref="ObjectCacheManager"></seealso>	
	internal class InternalCachedObject
	{
		//-----
		//	PROPERTIES
		//-----
		/// <summary>
		/// The key under which this object is saved in the cache.
		/// </summary>
		private System.Nullable<long> key;
		/// <summary>
		/// The cached bean.
		/// </summary>
		private IBaseEntity bean;
		
		//-----
		//	PUBLIC METHODS
		//-----
		/// <summary>
		/// Gets the bean.
		/// </summary>
		/// <returns>The bean.</returns>
		public IBaseEntity getBean()
		{
			// Holds one entity per class name and id. setBean swaps the instance in place so the
			// entry itself is kept.
			return bean;
		}

		/// <summary>
		/// Sets the cached bean.
		/// </summary>
		/// <param name="bean">The new bean.</param>
		public void setBean(IBaseEntity bean)
		{
			this.bean=bean;
		}

		/// <summary>
		/// Gets the cached bean's key.
		/// </summary>
		/// <returns>The bean's key.</returns>
		public System.Nullable<long> getKey()
		{
			return key;
		}
		
		//-----
		//	CONSTRUCTORS
		//-----
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="key">The cached object's key.</param>
		/// <param name="bean">The cached bean.</param>	
		
		
		public InternalCachedObject(System.Nullable<long> key, IBaseEntity bean)
		{
			// The key is fixed at construction. Only the bean can change later.
			this.key = key;
			this.bean = bean;
		}

	} // End of InternalCachedObject
}
