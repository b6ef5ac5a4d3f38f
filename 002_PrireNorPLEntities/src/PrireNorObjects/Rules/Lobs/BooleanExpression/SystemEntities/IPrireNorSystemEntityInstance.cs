using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities
{
    /// <summary>
    /// Object to manage the necessary data on Boolean Expression Item
    /// </summary>
    public interface IPrireNorSystemEntityInstance
    {
        /// <summary>
        /// Id and Name are both settable; nothing ties them together here.
        /// </summary>
        int Id { get; set; }
        string Name { get; set; } 
    }
}
