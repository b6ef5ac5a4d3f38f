namespace PrireNor.DataServices.Rules.Policies
{
	/// <summary>
	/// Serializer factory of format version 0 (SerializerFactoryManager's default). The tree holds
	/// no other definition serializer than DefinitionSerializer_Old, so this factory hands out the
	/// same serializers as SerializerFactory_Old.
	/// </summary>
	public class SerializerFactory_0 : SerializerFactory_Old
	{
	}
}
