/*
 * Negative column ids for special case-grid columns, grouped in blocks of ten: grid actions,
 * subprocess items and administration options.
 */
namespace PrireNor.Defs
{
	public enum IDCaseColumn
	{
		GridEdit = -1,
		GridDelete = -2,
		GridInclude = -3,
		GridSelect = -4,

		// SubProcess Case Item
		SubProcImgState = -10,
		SubProcRadNumber = -11,
		SubProcwfClsName = -12,

		// Administration Options
		AdminItem = -20,
		AdminWFItem = -21
	}
}
