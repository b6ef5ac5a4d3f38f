/*
 * Generic contract pairing Serialize with a Deserialize that rebuilds a value object for a given
 * business entity from its serialized form, with a persistence manager and an AdviseDictionary
 * error list.
 */
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.Interfaces
{
	/// <summary>
	/// Summary description for IValueObjectManager.
	/// </summary>
	public interface IValueObjectManager <TBusinessEntity, TValueObject, TSerializeFormat>
	{
		TValueObject Deserialize(
			TBusinessEntity businessEntity, 
			TSerializeFormat valueLob, 
			IPersistenceManager persistenceManager, 
			AdviseDictionary errorList);

		TSerializeFormat Serialize(TValueObject valueObject);	
	}
}
