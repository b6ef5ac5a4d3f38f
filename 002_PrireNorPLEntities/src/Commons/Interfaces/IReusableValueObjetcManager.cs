/*
 * Generic contract for turning a value object into a serialized form and back.
 */
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.Commons.Interfaces
{
    public interface IReusableValueObjetcManager<TReusableValueObject, TSerializeFormat>
    {
        /// <summary>
        /// Unlike IValueObjectManager, this takes a wrapper instead of a business entity, plus an
        /// extra Information argument.
        /// </summary>
        TReusableValueObject Deserialize(
            IReusableValueObjectWrapper wrapper,
            TSerializeFormat valueLob,
            IPersistenceManager persistenceManager,
            AdviseDictionary errorList,
            Information innerAdvise);
        TSerializeFormat Serialize(TReusableValueObject valueObject);
    }
}
