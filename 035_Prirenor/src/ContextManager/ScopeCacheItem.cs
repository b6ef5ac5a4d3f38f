using System;

namespace PrireNor.ContextManager
{
	/// 
	/// Stores the attributes and the domain object to be cached
	/// 
	/// Use when some back end cache is needed
	/// 
	internal class ScopeCacheItem
	{
		/// 
    /// Holds the key
    /// 
    private object key;
		/// 
    /// Holds the value
    /// 
    private object value;
		/// 
    /// Holds the ticks of the last access
    /// 
    private long systemTime;

    /// 
    /// Initializes scope cache item
    /// 
    /// The cache key
    /// The reference of the object that is being cached will be stored here
    public ScopeCacheItem(object key, object value)
    {
      this.key = key;
      this.value = value;
      // The creation time counts as the first access, so the idle time starts at zero.
      refresh();
    }

    /// 
    /// refresh 
    /// 
    public void refresh()
    {
      // DateTime.Now is local time, so a clock change such as a daylight saving shift can make the
      // measured idle time jump or go negative.
      systemTime = DateTime.Now.Ticks;
    }

    /// 
    /// getKey
    /// 
    public object getKey()
    {
      return key;
    }

    /// 
    /// getValue
    /// 
    public object getValue()
    {
      return value;
    }

		/// 
    /// The timeInPool is DateTime.Now.Ticks -
    /// systemTime where systemTime is the last Ticks time when the
    /// attribute was accessed.
    /// 
    public long getTimeInPool()
    {
      // The result is in 100-nanosecond ticks; for example, 10,000,000 ticks is one second of idle
      // time.
      return DateTime.Now.Ticks - systemTime;
    }


	}
}
