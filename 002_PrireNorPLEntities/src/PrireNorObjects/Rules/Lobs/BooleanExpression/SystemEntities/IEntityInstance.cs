using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities
{
    /// <summary>
    /// Object to manage the necessary data on Boolean Expression Item
    /// </summary>
    public interface IEntityInstance : ICustomValue
    {
        /// <summary>
        /// This read-only Id is separate from ICustomValue.Value.
        /// </summary>
        int Id { get; }
    }
}
