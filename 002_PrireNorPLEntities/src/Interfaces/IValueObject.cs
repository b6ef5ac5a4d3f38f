namespace PrireNor.PL.Entities.Interfaces
{
    /// <summary>
    /// Value object kept inside an entity's LOB column and handled by a <see cref="ValueObjectWrapper{TBussinessEntity, TValueObject, TValueObjectManager, TSerializeFormat}"/>.
    /// </summary>
    public interface IValueObject
    {
    }
}
