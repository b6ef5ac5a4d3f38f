// Port of PrireNor.DataServices.Rules.Policies.SerializerFactory_0 (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
namespace Prirenor.Metadata.BusinessRules.Policies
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
