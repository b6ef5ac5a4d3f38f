using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessLogic.Util
{
	/// <summary>
	/// This enumerator defines the element types available in the documentation templates.
	/// </summary>
    public enum DocumentationElementType
    {
        /// <summary>
        /// An event element type.
        /// </summary>
        Event,
        /// <summary>
        /// A gateway element type.
        /// </summary>
        Gateway,
        /// <summary>
        /// A sub process element type.
        /// </summary>
        SubProcess,
        /// <summary>
        /// A task element type.
        /// </summary>
        Task
    }
}
