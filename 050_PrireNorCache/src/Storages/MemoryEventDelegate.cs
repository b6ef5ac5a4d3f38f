namespace PrireNor.Cache.Storages
{
	/// <summary>
	/// The method that handles the memory monitoring events.
	/// </summary>
	public delegate void MemoryEventHandler(object sender, MonitoringMemoryEventArgs e);
}
