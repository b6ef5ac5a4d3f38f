using System.Collections.Generic;
using System.Drawing;

using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Represents the connecting objects.
    /// </summary>
    public interface IConnectingObject : IGraphicalElement, ICopiable
    {
        /// <summary>
        /// Gets the connecting object type.
        /// </summary>
        ConnectingObjectType ConnectingObjectType { get; }
        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        GraphicalElementBase Source { get; set; }
        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        GraphicalElementBase Target { get; set; }
        /// <summary>
        /// Gets or sets the source port.
        /// </summary>
        string SourcePort { get; set; }
        /// <summary>
        /// Gets or sets the target port.
        /// </summary>
        string TargetPort { get; set; }
        /// <summary>
        /// Gets the list of points.
        /// </summary>
        List<PointF> Points { get; }
    }
}
