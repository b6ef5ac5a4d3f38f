using System;
using System.Web.Caching;

using PrireNor.Defs;

namespace PrireNor.Cache
{
	/// <summary>
	/// Summary description for CCacheEventArgs.
	/// </summary>
	public class CCacheEventArgs : EventArgs
	{
		/// <summary> 
		/// Key name. 
		/// </summary>
		private string key;

		/// <summary> 
		/// Prefix name. 
		/// </summary>
		private string prefix;


		/// <summary>
		/// Prefix name.
		/// </summary>
		public string PrefixValue
		{ 
			get 
			{
				return prefix;
			} 
		}
		/// <summary>
		/// Key name.
		/// </summary>
		public string KeyValue
		{
			get 
			{
				return key;
			} 
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public CCacheEventArgs(string prefix,
							string key)
		{
			// Both values are stored as given, without null checks, and are read-only after
			// construction.
			this.key = key;
			this.prefix = prefix;
		}
	}

	
}
