using System.Xml.Serialization;
using System.CodeDom.Compiler;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// TransactionMethod identifies the method used to ensure the "all-or-nothing" 
    /// requirement of the Transaction.
    /// </summary>
    /// <category>BPMN 2.0 - Types</category>
    /// <seealso cref="SubProcess"/>
    public enum TransactionMethod
    {
        /// <summary>
        /// Use the current values to calculate the nominal values.
        /// </summary>
        Compensate,
        /// <summary>
        /// Store the current values and use to calculate.
        /// </summary>
        Store,
        /// <summary>
        /// Use image of the provided values to calculate the nominal value.
        /// </summary>
        Image
    }
}
