namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes
{
    /// <summary>
    /// Represents the different simple data types that can be nodes
    /// </summary>
    public enum SimpleDataType
    {
        /// <summary>
        /// Undefined gets the implicit value 0, so it is the default value of this enum.
        /// </summary>
        Undefined,
        Text,
        Number,
        Boolean,
        Null
    }
}
