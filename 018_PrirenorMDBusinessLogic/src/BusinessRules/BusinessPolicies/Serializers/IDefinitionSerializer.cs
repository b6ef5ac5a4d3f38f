// Port of 086's IDefinitionSerializer to the Prirenor.BusinessEntities value objects the JSON policy mappers use.
using Prirenor.BusinessEntities.Rules.Policies;
using System.Xml;namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Serializer Convention:
    /// Problems with [] at xml [] are characters inside the C# serialization language, 
    /// they must be encoded just to implement the character comparison.
    /// Instead, it will serialize the characters without encoding it.
    /// 
    /// [<] '<' ---> <![CDATA[<]]>
    /// [>] '>' ---> <![CDATA[>]]>
    /// </summary>
    public interface IDefinitionSerializer
    {
        /// <summary>
        /// Recovers the XML representation for the definition.
        /// </summary>
        string GetXmlCode(DefinitionVO definition);

        /// <summary>
        /// Recovers the definition based on the node passed as parameter
        /// </summary>
        DefinitionVO loadDefinition(XmlNode childNode);
    }
}
