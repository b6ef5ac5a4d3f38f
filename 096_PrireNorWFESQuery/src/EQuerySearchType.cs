namespace PrireNor.WFES.Query
{
	internal enum EQuerySearchType
	{
		Cases,
		Workitems,
		Other,
		// Names the callers of another version use.
		CaseSearch,
		MyTasks,
		UserSearch
	}
}
