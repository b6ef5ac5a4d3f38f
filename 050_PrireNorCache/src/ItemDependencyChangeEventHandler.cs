using System;

namespace PrireNor.Cache
{
	/// <summary>
	/// The method that handles the ItemDependencyChangeEvents.
	/// </summary>
	[Serializable]
	public delegate void ItemDependencyChangeEventHandler(object sender, CCacheEventArgs e);
}
