using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// specifies the task type.
    /// </summary>
    public enum Implementation
    {
        /// <summary>
        /// WebService implementation
        /// </summary>
        WebService,
        /// <summary>
        /// When the task is not of the other types.
        /// </summary>
        Other,
        /// <summary>
        /// When the exact type of the task has not be specified. This is the default, if the Implementation attribute is omitted.
        /// </summary>
        Unspecified
    }
}
