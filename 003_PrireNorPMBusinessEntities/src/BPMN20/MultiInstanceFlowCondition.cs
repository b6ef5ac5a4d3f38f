using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// MultiInstanceFlowCondition is used to specify the condition that is used to complete the 
    /// Multi-Instance activity.
    /// </summary>
    /// <category>BPMN 2.0 - Types</category>
    /// <seealso cref="Activity"/>
    /// <seealso cref="SubProcess"/>
    /// <seealso cref="EndPoint"/>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public enum MultiInstanceFlowCondition
    {
        /// <summary>
        /// Default. 
        /// </summary>
        None,
        /// <summary>
        /// The flow of the Activity or Sub-Process is continued when the first instance is completed.
        /// </summary>
        One,
        /// <summary>
        /// All instances are waited for before the flow is continued, including non-completed instances.
        ///  If the number of instances is dynamic, then the wait is until no more instances are being created. 
        /// See Section 10.2.3.2, "Start Point Semantic for Multi-Instance" for more information. 
        /// </summary>
        All,
        /// <summary>
        /// A built-in language specific MI completion condition that is unique to the 
        /// implementation.  Such a condition is a function that allows relative completion 
        /// amounts, e.g., waiting until 3 out of 5 are completed, or absolute completion 
        /// amounts, e.g., waiting for 100 completed instances. The iteration evaluates
        /// a modeler-provided MI complexGatewayValue that MUST contain the function (rather 
        /// than the modeler provided into an expression).
        /// <br />TaskResponsabilityType not presented in diagram. 
        /// </summary>
        Complex
    }
}
