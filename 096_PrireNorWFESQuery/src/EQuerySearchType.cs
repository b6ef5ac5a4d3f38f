namespace PrireNor.WFES.Query
{
	internal enum EQuerySearchType
	{
		Cases,
		Workitems,
		Other
	}
}
