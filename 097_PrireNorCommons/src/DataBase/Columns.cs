namespace PrireNor.Commons.DataBase
{
    /// <summary>
    /// Enum to name columns from query SP_RETRIEVE_CATALOG01          
    /// </summary>
	public static class Columns
	{
		/// <summary>
		/// Values are column positions 0 to 6 in the query result. If the query's column order
		/// changes, these must change with it.
		/// </summary>
		public enum BABIZAGICATALOG :int
		{
		guidObject = 0
		,guidObjectParent = 1
		,objName = 2
		,objTypeName = 3
		,objType = 4
		,objcontentResolved = 5
		,objcontent = 6
		}
		/// <summary>
		/// The tag name is column 0 and the value is column 1.
		/// </summary>
		public enum BATAGVALUE :int
		{
		tagName = 0
		,value = 1
		}
	}

    /// <summary>
    /// Enum of tag to query SP_RETRIEVE_CATALOG01
    /// </summary>
   
    public enum Tags
    {
	    /// <summary>
	    /// DisplayNameValue is implicitly 1. A member added after it without a value would also get
	    /// 2, the same as numberVersion.
	    /// </summary>
	    displayName = 0
	    ,DisplayNameValue
	    ,numberVersion = 2
	    ,Version = 3
	    ,isActive = 4
	    ,entityType = 5
	    ,sourceType = 6
	    ,type = 7
    }
}
