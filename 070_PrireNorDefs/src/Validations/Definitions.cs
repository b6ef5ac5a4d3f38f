/*
 * Type names as they appear in metadata text; ParsePropertyType compares its input against these,
 * ignoring case.
 */
namespace PrireNor.Defs.Validations
{
	internal class Definitions
	{
		public const string PROPERTYTYPE_RULE	= "rule";
		public const string PROPERTYTYPE_XPATH	= "xpath";
		/// <summary>
		/// Hyphenated names cannot be enum member names, so the parser maps these explicitly
		/// instead of using Enum.Parse.
		/// </summary>
		public const string PROPERTYTYPE_XPATHVALUE	= "xpath-value";
		public const string PROPERTYTYPE_BOOL	= "bool";
		public const string PROPERTYTYPE_STRING	= "string";
		/// <summary>
		/// The parser also accepts date as an alias for this.
		/// </summary>
		public const string PROPERTYTYPE_DATE	= "datetime";
		public const string PROPERTYTYPE_INT	= "int";
		public const string PROPERTYTYPE_DOUBLE	= "double";
		public const string PROPERTYTYPE_LIST	= "list";
		public const string PROPERTYTYPE_XPATHLIST	= "xpath-list";
		public const string PROPERTYTYPE_JSONLIST	= "json-list";
		public const string PROPERTYTYPE_USERFIELDCODE = "userfield-code";
		public const string PROPERTYTYPE_WORKITEMID = "workitem-id";
		public const string PROPERTYTYPE_CASEID = "case-id";
        public const string PROPERTYTYPE_XPATHMULTIPLE = "xpath-multiple";
	}
}
