// Port of 086's IFunctionSerializer to the Prirenor.BusinessEntities value objects the JSON policy mappers use.
using Prirenor.BusinessEntities.Rules.Policies;
using System.Xml;namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Serializer Convention:
    /// Problems with [] at xml [] are characters inside the C# serialization language, they must be encoded just to implement the charactercomparison.
    /// Instead, it will serialize the characters without encoding them.
    /// Characters to change:
    /// 
    /// [<] '<' ---> <![CDATA[<]]>
    /// [>] '>' ---> <![CDATA[>]]>
    /// </summary>
    public interface IFunctionSerializer
    {
        /// <summary>
        /// Recovers the Xml code for a function.
        /// </summary>
        string GetXmlCode(FunctionVO function);

        /// <summary>
        /// Recovers the function class based on the node xml passed as parameter.
        /// </summary>
        FunctionVO loadFunction(XmlNode childNode);
    }
}
