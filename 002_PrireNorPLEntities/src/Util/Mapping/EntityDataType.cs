/*
 * Values are implicit, starting at None = 0 and rising by one, so ScopeAttribute is 18 and
 * inserting a member shifts every later value.
 */
namespace PrireNor.PL.Entities.Util.Mapping
{
	/// <summary>
	/// Summary description for EntityDataType.
	/// </summary>
	public enum EntityDataType
	{
		None,
		ApplicationEntity,
		MasterEntity,
		ParameterEntity,
		Fact,
		Attribute,
		BoolAttribute,
		CurrencyAttribute,
		DateAttribute,
		FileAttribute,
		FloatAttribute,
		FileName,
		FileData,
		LetterAttribute,
		NumberAttribute,
		StringAttribute,
		ScopeEntity,
		ScopeFact,
		ScopeAttribute
	}
}
