namespace PrireNor.WFES
{
	/// <summary>
	/// Result of an add-or-get operation on a cache
	/// </summary>
	internal struct AddOrGetReturn<T>
	{
		public bool FoundOnCache;
		public T ReturnObject;
	}
}
