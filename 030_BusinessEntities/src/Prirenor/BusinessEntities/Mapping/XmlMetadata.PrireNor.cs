namespace PrireNor.BusinessEntities.Mapping
{
	/// <summary>
	/// To indicate if the metadata request is for target or sorce xml structure
	/// </summary>
	public enum XmlMetadata { Source, Target, Both }
}
