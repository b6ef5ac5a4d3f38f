// Port of 086's IArgumentSerializer to the Prirenor.BusinessEntities value objects the JSON policy mappers use.
using Prirenor.BusinessEntities.Rules.Policies;
using System.Xml;namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Serializer Convention:
    /// Problems with [] at xml [] are characters inside the C# serialization language, they must be encoded just to implement the charactercomparison.
    /// Instead, it will serialize the characters without encoding them.
    /// 
    /// [|]  <------> [\|]
    /// [;]  <------> [\;]
    /// [\]  <------> [\\]
    /// [+]  <------> [\+]
    /// </summary>
    public interface IArgumentSerializer
    {
        /// <summary>
        /// Produces the XML text for one argument; the escape pairs above must be applied here and
        /// reversed by loadArgument so a value round-trips.
        /// </summary>
        string GetXmlCode(ArgumentVO argument);

        /// <summary>
        /// Recovers the argument from the argument node
        /// </summary>
        ArgumentVO loadArgument(XmlNode xmlNode);
    }
}
