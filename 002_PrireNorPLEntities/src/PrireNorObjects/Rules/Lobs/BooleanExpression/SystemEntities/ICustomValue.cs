using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities
{
    /// <summary>
    ///  Object to manage the necessary data on Boolean Expression Item
    /// </summary>
    public interface ICustomValue
    {
        /// <summary>
        /// CustomType is read-only, but Value is an untyped object that callers can set.
        /// </summary>
        CustomType CustomType { get; }
        object Value { get; set; }
    }
}
