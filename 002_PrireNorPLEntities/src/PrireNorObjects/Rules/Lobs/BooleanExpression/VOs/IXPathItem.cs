using System;
namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    /// <summary>
    /// Object to manage the necessary data on XPath item of Boolean Expression XML
    /// </summary>
    public interface IXPathItem
    {
        /// <summary>
        /// Xpath Value
        /// </summary>
        string Value { get; set; }
    }
}
