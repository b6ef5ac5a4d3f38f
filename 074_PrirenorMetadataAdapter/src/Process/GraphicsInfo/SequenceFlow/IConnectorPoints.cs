using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.SequenceFlow
{
    /// <summary>
    /// Provides the service to contract connector points
    /// </summary>
    internal interface IConnectorPoints
    {
        /// <summary>
        /// Gets or sets the points to delete.
        /// </summary>
        /// <value>
        /// The points to delete.
        /// </value>
        List<Guid> PointsToDelete { get; set; }
    }
}
