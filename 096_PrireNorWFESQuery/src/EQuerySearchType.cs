namespace PrireNor.WFES.Query
{
	internal enum EQuerySearchType
	{
		Cases,
		Workitems,
		Other,
		// Names the callers of another version use; numbers not from the tree.
		CaseSearch,
		MyTasks,
		UserSearch
	}
}
