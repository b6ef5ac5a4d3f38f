using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Represents a sub-process.
    /// </summary>
    /// <category>BPMN 2.0 - Others</category>
    /// <seealso cref="PrireNor.PM.BusinessEntities.Common.IGraphicalElement" />
    public interface ISubProcessElement : IGraphicalElement
    {
        /// <summary>
        /// Gets the sub-Process type.
        /// </summary>
        SubProcessElementType SubProcessType { get; }
    }
}
