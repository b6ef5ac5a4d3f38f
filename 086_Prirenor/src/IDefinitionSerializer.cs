using PrireNor.BusinessEntities.Rules.Policies;
using System.Xml;namespace PrireNor.DataServices.Rules.Policies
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
