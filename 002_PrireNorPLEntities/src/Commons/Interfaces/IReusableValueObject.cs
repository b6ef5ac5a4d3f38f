namespace PrireNor.PL.Entities.Commons.Interfaces
{
    /// <summary>
    /// Value object shared by several entities (XPaths) and handled by a <see cref="ReusableValueObjectWrapper{TReusableValueObject, TReusableValueObjectManager, TSerializeFormat}"/>.
    /// </summary>
    public interface IReusableValueObject
    {
    }
}
