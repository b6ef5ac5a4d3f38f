using System;
namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    /// <summary>
    /// Type the DestinationUse
    /// </summary>
    public enum EDestinationUse
    {
        /// <summary>
        /// This enum is a separate type from the decision-table EDestinationUse; a conversion
        /// between them needs a cast.
        /// </summary>
        Get = 1,
        Set = 2
    }
}
