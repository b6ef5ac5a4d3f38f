using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    /// <summary>
    /// Type for boolean expresion
    /// </summary>
    public enum EElementType
    {
        /// <summary>
        /// Element is 0 and is the default for an unset field.
        /// </summary>
        Element = 0,
        XPathElement = 1,
        Definition = 2,
        Function = 3
    }
}
